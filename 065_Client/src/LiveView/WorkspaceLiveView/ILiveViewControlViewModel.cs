/*
 * Combines the view page container, workspace control and bindable view model roles, and adds a
 * frame controller for back and forward navigation.
 */
using System.ComponentModel;
using Telvonex.UI.Mvvm;
using Client.Application.Workspace;
using Client.LiveView.Views.UI;

namespace Client.LiveView.WorkspaceLiveView
{
    public interface ILiveViewControlViewModel : IViewPageContainer, IWorkspaceControlViewModel, IViewModelBase, INotifyPropertyChanged
    {
        IFrameController FrameController { get; }
    }
}
