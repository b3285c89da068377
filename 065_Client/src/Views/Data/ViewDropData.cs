/*
 * Carries one layout item, given at construction, as view drop data.
 */
namespace Client.Views.Data;

public class ViewDropData : IViewDropData
{
    public ViewDropData(LayoutItem layoutItem)
    {
        LayoutItem = layoutItem;
    }

    public LayoutItem LayoutItem { get; private set; }
}
