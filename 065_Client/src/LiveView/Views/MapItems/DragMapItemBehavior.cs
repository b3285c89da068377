/*
 * Supplies drag data for map items: a dragged list box item bound to a map item view model yields
 * its layout item in a DataObject, otherwise null.
 */
using Client.Common.UI.Behaviors;
using Client.LiveView.Views.UI;
using System.Windows;
using System.Windows.Controls;

namespace Client.LiveView.Views.MapItems
{
    public class DragMapItemBehavior : DragViewListBoxBehavior
    {
        protected override object GetDataObject(ListBoxItem draggedListBoxItem)
        {
            if (!(draggedListBoxItem.DataContext is MapItemViewModelBase mapItemViewModel))
            {
                return null;
            }

            var viewDropData = new ViewDropData(mapItemViewModel.LayoutItem);
            return new DataObject(viewDropData);
        }
    }
}
