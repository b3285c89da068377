/*
 * Tree navigation bindings: a reorder views command, the root tree item and an observable
 * collection of camera icons.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using Client.LiveView.WorkspaceLiveView.ViewRoot;

namespace Client.Application.ViewNavigation
{
    public interface ITreeViewNavigationControlViewModel
    {
        ICommand ReorderViewsCommand { get; }

        TreeViewItemViewModel RootItem { get; }

        ObservableCollection<ICameraIconViewModel> Cameras { get; }
    }
}
