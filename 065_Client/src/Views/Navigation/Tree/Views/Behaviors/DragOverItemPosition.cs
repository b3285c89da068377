/*
 * Where a dragged item sits over a target: top, middle or bottom, with Top as the default value 0.
 */
namespace Client.Views.Navigation.Tree.Views.Behaviors
{
    public enum DragOverItemPosition
    {
        Top,
        Middle,
        Bottom
    }
}
