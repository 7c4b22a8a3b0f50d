/*
 * Passes a column index and a size to the handlers of a column resize event.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WPFControls
{
    public class ColumnResizedEventArgs : EventArgs
    {
        public int ColumnIdx;
        public double Size;

        public ColumnResizedEventArgs(int colIdx, double size)
        {
            ColumnIdx = colIdx; Size = size;
        }
    }
}
