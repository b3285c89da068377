/*
 * Event arguments carrying a sequence of items, stored exactly as passed to the constructor.
 */
using System;
using System.Collections.Generic;

namespace Client.Views.Tab.Navigation
{
    public class DoubleClickEventArgs : EventArgs
    {
        public DoubleClickEventArgs(IEnumerable<object> items)
        {
            Items = items;
        }

        public IEnumerable<object> Items { get; }
    }
}
