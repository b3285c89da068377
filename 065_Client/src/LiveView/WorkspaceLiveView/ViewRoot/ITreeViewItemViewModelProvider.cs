/*
 * Builds tree view item view models, either from a root view frame or empty.
 */
using Client.LiveView.Views.Data;

namespace Client.LiveView.WorkspaceLiveView.ViewRoot
{
    public interface ITreeViewItemViewModelProvider
    {
        TreeViewItemViewModel Create(RootViewFrame rootViewFrame);
        TreeViewItemViewModel CreateEmpty();
    }
}
