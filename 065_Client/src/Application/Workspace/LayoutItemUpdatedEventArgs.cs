using System;
using Client.LiveView.Views.Data;

namespace Client.Application.Workspace
{
    /// <summary>
    /// Arguments for layout item updated event.
    /// </summary>
    public class LayoutItemUpdatedEventArgs : EventArgs
    {
        /// <summary>
        /// Holds the item as it was passed at construction. It may be null, since the constructor
        /// does not check it.
        /// </summary>
        private readonly LayoutItem layoutItem;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="layoutItem">The new selected layout item.</param>
        public LayoutItemUpdatedEventArgs(LayoutItem layoutItem)
        {
            this.layoutItem = layoutItem;
        }

        /// <summary>
        /// Gets select layout item.
        /// </summary>
        public LayoutItem NewSelectedLayoutItem
        {
            get
            {
                return this.layoutItem;
            }
        }
    }
}
