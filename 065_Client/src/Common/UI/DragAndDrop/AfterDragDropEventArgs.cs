using System;

namespace Client.Common.UI.DragAndDrop
{
    public class AfterDragDropEventArgs : EventArgs
    {
        /// <summary>
        /// public constructor of <see cref="AfterDragDropEventArgs"/> class.
        /// </summary>
        /// <param name="key">The key of the dragged data.</param>
        public AfterDragDropEventArgs(string key)
        {
            // DragAndDropManager passes the full name of the dragged type as the key, the same one
            // used in the data object.
            Key = key;
        }

        /// <summary>
        /// The key in the dragged data.
        /// </summary>
        public string Key { get; }
    }
}
