using System;
using System.Windows;
using System.Windows.Controls;

namespace WPFControls
{
    // This class is used to handle events that involve a cell ((row, col) information).
    public class CellEventArgs : EventArgs
    {
        /// <summary>
        /// Public fields, written once in the constructor, carry the row and column of the affected
        /// cell.
        /// </summary>
        public int Row;
        public int Col;

        public CellEventArgs(int r, int c)
        {
            Row = r;
            Col = c;
        }
    }
}
