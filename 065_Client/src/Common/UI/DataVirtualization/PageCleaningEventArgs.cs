using System;
using System.Collections.Generic;

namespace Client.Common.UI.DataVirtualization
{
    /// <summary>
    /// Raised before a page that timed out is dropped; a handler sets Handled to keep it.
    /// </summary>
    public class PageCleaningEventArgs<T> : EventArgs
    {
        public PageCleaningEventArgs(int pageIndex, IList<T> pageItems)
        {
            PageIndex = pageIndex;
            PageItems = pageItems;
        }

        public int PageIndex { get; }

        public IList<T> PageItems { get; }

        public bool Handled { get; set; }
    }
}
