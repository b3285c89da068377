/*
 * Live view workspace that also navigates, exposing the active view page view model and its live
 * view control.
 */
using Client.Application.Workspace;
using Client.LiveView.Views.UI;

namespace Client.LiveView.WorkspaceLiveView.Private
{
    public interface ILiveViewWorkspace : IWorkspace, INavigationWorkspace
    {
        IViewPageViewModel ActiveViewPageViewModel { get; }
        LiveViewControl LiveViewControl { get; }
    }
}
