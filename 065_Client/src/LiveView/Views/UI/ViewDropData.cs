/*
 * Drag payload carrying the dragged view's layout item; LayoutItemControl.OnDrop sends it to
 * DropViewCommand.
 */
using Client.LiveView.Views.Data;

namespace Client.LiveView.Views.UI
{
    public class ViewDropData : IViewDropData
    {
        public ViewDropData(LayoutItem layoutItem)
        {
            this.LayoutItem = layoutItem;
        }

        public LayoutItem LayoutItem { get; private set; }
    }
}
