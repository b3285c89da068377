using System;

using JetBrains.Annotations;

namespace Client.Application.ViewNavigation
{
    /// <summary>
    /// Carries whether a newly created context menu has any items, so handlers can tell an empty
    /// menu apart.
    /// </summary>
    public class ContextMenuCreatedEventArgs : EventArgs
    {
        public ContextMenuCreatedEventArgs([UsedImplicitly] bool contextMenuHasItems)
        {
            ContextMenuHasItems = contextMenuHasItems;
        }

        /// <summary>
        /// A value indicating if the created context menu has items.
        /// </summary>
        public bool ContextMenuHasItems { get; private set; }
    }
}
