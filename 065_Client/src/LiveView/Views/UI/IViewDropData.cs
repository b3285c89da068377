/*
 * Drag-and-drop payload that carries a single view layout item.
 */
namespace Client.LiveView.Views.UI
{
    public interface IViewDropData
    {
        Data.LayoutItem LayoutItem { get; }
    }
}
