/*
 * Tree view type for navigation. It adds nothing to MultiSelectTreeView.
 */
using Client.Common.UI.Controls.TreeView;

namespace Client.Views.Tab.Navigation.Private
{
    public class NavigationMultiSelectTreeView : MultiSelectTreeView
    {
        public NavigationMultiSelectTreeView()
        {
        }
    }
}
