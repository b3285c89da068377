/*
 * View page container that adds selection-change notifications and back and forward navigation,
 * with matching can-go checks.
 */
using System;
using Client.LiveView.Views.UI;

namespace Client.LiveView.WorkspaceLiveView.Private.Monitor
{
    public interface IViewPageContainerControlViewModel : IViewPageContainer
    {
        event EventHandler<SelectedViewFrameChangedEventArgs> SelectedViewFrameChanged;

        bool CanGoForward { get; }
        bool CanGoBack { get; }
        void GoForward();
        void GoBack();
    }
}
