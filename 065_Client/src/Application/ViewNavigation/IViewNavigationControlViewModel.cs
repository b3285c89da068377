/*
 * View navigation bindings: a drag-and-drop flag, navigate and reorder commands, an observable
 * collection of view icons and the visibility of an add view button.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Telvonex.UI.Mvvm;
using Client.LiveView.Views.UI;
using Client.LiveView.WorkspaceLiveView;
using System.Windows.Input;

namespace Client.Application.ViewNavigation
{
    public interface IViewNavigationControlViewModel
    {
        bool IsDragDropEnabled { get; }

        ICommand NavigateCommand { get; }

        ICommand ReorderViewsCommand { get; }

        ObservableCollection<IViewFrameIconViewModel> Views { get; }

        Visibility AddViewButtonVisibility { get; }
    }
}
