/*
 * Data carried when a view is dropped: its LayoutItem.
 */
namespace Client.Views.Data
{
    public interface IViewDropData
    {
        LayoutItem LayoutItem { get; }
    }
}
