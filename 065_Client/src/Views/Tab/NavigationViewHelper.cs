/*
 * Supplies a fixed default side bar width of 300 for shared use.
 */
namespace Client.Views.Tab
{
    public static class NavigationViewHelper
    {
        public static double SideBarDefaultWidth => 300;
    }
}
