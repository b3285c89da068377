/*
 * Event data for a double-click or drag on navigation items: the items involved, an optional
 * pointer position whose coordinates stay null when not given, and whether it was a drag.
 */
namespace Client.Views.Navigation
{
    using System;
    using System.Collections.Generic;

    public class DoubleClickEventArgs : EventArgs
    {
        public DoubleClickEventArgs(IEnumerable<object> items, double? posX = null, double? posY = null, bool isDragging = false)
        {
            Items = items;
            PosX = posX;
            PosY = posY;
            IsDragging = isDragging;
        }

        public IEnumerable<object> Items { get; }

        public double? PosX { get; }

        public double? PosY { get; }

        public bool IsDragging { get; }
    }
}
