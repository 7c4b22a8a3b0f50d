/*
 * Carries a list entry and its position as event data for item click handlers.
 */
using System;


namespace WCtrDotNetControls
{
    class ListBoxItemEventArgs : EventArgs
    {
        public ListBoxItemEx Entry;
        public int Index;

        public ListBoxItemEventArgs(ListBoxItemEx obj, int index)
        {
            Entry = obj;
            Index = index;
        }

        /// <summary>
        /// Empty form: a null entry and index -1 mean no item.
        /// </summary>
        public ListBoxItemEventArgs()
        {
            Entry = null;
            Index = -1;
        }
    }
}
