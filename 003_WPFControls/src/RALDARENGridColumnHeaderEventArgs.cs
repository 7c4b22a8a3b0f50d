using System;

namespace WPFControls
{
    // This class is used to handle events on a column header: the column, and for a drag off the
    // header, the mouse position.
    public class RALDARENGridColumnHeaderEventArgs : EventArgs
    {
        public int Column;
        public int X;
        public int Y;

        public RALDARENGridColumnHeaderEventArgs(int col)
        {
            Column = col;
        }

        public RALDARENGridColumnHeaderEventArgs(int col, int x, int y)
        {
            Column = col;
            X = x;
            Y = y;
        }
    }
}
