/*
 * Provides drag data for map items in a list box by wrapping the dragged item's layout item in a
 * ViewDropData held in a DataObject.
 */
using System.Windows;
using System.Windows.Controls;
using Client.Common.UI.Behaviors;
using Client.LiveView.Views.UI;

namespace Client.LiveView.Views.Private.UI.MapItems
{
    public class DragMapItemBehavior : DragViewListBoxBehavior
    {
        protected override object GetDataObject(ListBoxItem draggedListBoxItem)
        {
            var dataContext = draggedListBoxItem.DataContext as MapItemViewModelBase;
            // An item whose DataContext is not a map item view model yields null.
            if (dataContext == null)
            {
                return null;
            }
            var dropData = new ViewDropData(dataContext.LayoutItem);
            return new DataObject(dropData);
        }
    }
}
