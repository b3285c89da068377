using System.ComponentModel;
using System.Windows;
using Telvonex.UI.Mvvm;
using Client.Application.ApplicationWindow;
using Client.Application.Workspace.Private;

namespace Client.Application.Workspace
{
    /// <summary>
    /// Hosts the selected workspace with its navigation, menus and panel.
    /// </summary>
    public interface IWorkspaceContainerControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Data context for nested Workspace Control views. This is NOT a property responsible for view model of any menu or toolbar.
        /// </summary>
        IWorkspaceControlViewModel SelectedWorkspace { get; }

        IWorkspaceNavigationControlViewModel WorkspaceNavigationControlViewModel { get; }

        IMenuControlViewModel MenuControlViewModel { get; }

        /// <summary>
        /// The view control shown for the selected workspace.
        /// </summary>
        object SelectedWorkspaceControl { get; }

        /// <summary>
        /// Height of the workspace panel; the default is kept apart so it can be restored.
        /// </summary>
        GridLength WorkspacePanelControlHeight { get; set; }

        double WorkspacePanelControlDefaultHeight { get; }
    }
}
