/*
 * Toolbar view model with change notification, a settable owning workspace and a read-only
 * Visibility for binding.
 */
using System.ComponentModel;
using System.Windows;
using Telvonex.UI.Mvvm;

namespace Client.Application.ApplicationWindow
{
    using Client.Application.Workspace;

    public interface IToolBarViewModelBase : IViewModelBase, INotifyPropertyChanged
    {
        IWorkspaceControlViewModel AssociatedWorkspace { get; set; }
        Visibility Visibility { get; }
    }
}
