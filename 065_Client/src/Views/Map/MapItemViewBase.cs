/*
 * Base for items placed on a map canvas. It marks each item as a navigation stop, exposes its
 * canvas position from the layout item's PosX and PosY, and while loaded relays any layout item
 * property change as a change of all its own properties.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Client.Views.Data;

namespace Client.Views.Map
{
    public abstract class MapItemViewBase : ViewBase
    {
        public abstract string TelemetryName { get; }

        protected MapItemViewBase(LayoutItem layoutItem, ViewBase? parent, Guid tabId) : base(layoutItem, parent,
                                                                                               tabId)
        {
            IsNavigationStop = true;
        }

        /// <summary>
        /// The cast runs on each read and throws InvalidCastException if the layout item is not a
        /// MapLayoutItem.
        /// </summary>
        public Point CanvasPosition => new Point(((MapLayoutItem)LayoutItem).PosX, ((MapLayoutItem)LayoutItem).PosY);

        public override void OnLoaded()
        {
            base.OnLoaded();
            // The handler is added on load and removed on unload, so an unloaded view no longer
            // reacts to layout item changes.
            LayoutItem.PropertyChanged += OnPropertyChanged;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            LayoutItem.PropertyChanged -= OnPropertyChanged;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            NotifyAllPropertiesChanged();
        }
    }
}
