/*
 * Carries a cell selection change to event handlers: the selection mode, the start and end cells
 * of the range, and the focused cell.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace WPFControls
{
    public class CellSelectionChangedEventArgs : EventArgs
    {
        public CellSelectionMode Mode;
        public int StartRow, StartCol, EndRow, EndCol, FocusRow, FocusCol;

        public CellSelectionChangedEventArgs(CellSelectionMode mode, int sr, int sc, int er, int ec, int fr, int fc)
        {
            Mode = mode; StartRow = sr; StartCol = sc; EndRow = er; EndCol = ec; FocusRow = fr; FocusCol = fc;
        }
    }
}
