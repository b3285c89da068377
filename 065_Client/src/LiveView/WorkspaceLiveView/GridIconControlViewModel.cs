/*
 * Supplies the row count, column count and cell view models for a grid icon, read from the layout
 * item's frame when that frame is a GridViewFrame. The properties hold no cached state and re-read
 * the frame on every access. After OnLoaded subscribes to the frame's layout item collection, any
 * add, remove or reset raises change notifications for all properties, so bindings query them
 * again.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Telvonex.UI.Mvvm;
using Client.LiveView.Views.Data;
using Client.LiveView.WorkspaceLiveView.Private.GridIcon;

namespace Client.LiveView.WorkspaceLiveView
{
    public class GridIconControlViewModel : ViewModelBase
    {
        private readonly LayoutItem layoutItem;

        public GridIconControlViewModel(LayoutItem layoutItem)
        {
            this.layoutItem = layoutItem;
        }

        public int Rows
        {
            get { return GridViewFrame.RowCount; }
        }

        public int Columns
        {
            get { return GridViewFrame.ColumnCount; }
        }

        public IEnumerable<GridIconCellViewModel> Cells
        {
            get
            {
                // Only items whose runtime type is exactly GridLayoutItem are kept, so subclasses
                // are skipped. A new cell view model is built for each item on every read.
                return GridViewFrame.LayoutItems
                    .Where(item => item.GetType() == typeof(GridLayoutItem))
                    .Select(item => new GridIconCellViewModel((GridLayoutItem)item));
            }
        }

        private GridViewFrame GridViewFrame
        {
            get
            {
                if (layoutItem != null)
                {
                    var gridLayoutItem = layoutItem.ViewFrame as GridViewFrame;
                    if (gridLayoutItem != null)
                        return gridLayoutItem;
                }

                // With no layout item, or a frame of another type, a new empty GridViewFrame is
                // returned, and a separate one is created on each call.
                return new GridViewFrame();
            }
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // This subscription pairs with the unsubscribe in OnUnloaded. Both reach the
            // collection through the GridViewFrame property.
            GridViewFrame.LayoutItems.CollectionChanged += LayoutItemsOnCollectionChanged;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            GridViewFrame.LayoutItems.CollectionChanged -= LayoutItemsOnCollectionChanged;
        }

        private void LayoutItemsOnCollectionChanged(object o, NotifyCollectionChangedEventArgs e)
        {
            NotifyAllPropertiesChanged();
        }
    }
}
