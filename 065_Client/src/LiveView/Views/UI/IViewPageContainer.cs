/*
 * Hosts view pages: it navigates by layout item or view frame, sets hotspots, tells whether
 * playback can be shown, and announces page navigation.
 */
using System;
using Client.Application.Workspace;
using Client.LiveView.Views.Data;
using ViewFrame = Client.LiveView.Views.Data.ViewFrame;

namespace Client.LiveView.Views.UI
{
    public interface IViewPageContainer
    {
        event EventHandler<ViewNavigatedEventArgs> ViewPageNavigated;

        IViewPageViewModel CurrentViewPageViewModel { get; }
        bool CanShowPlayback { get; }
        void Navigate(LayoutItem layoutItem);
        void Navigate(IViewFrameViewModel viewFrame);
        bool SetToHotspot(LayoutItem layoutItem);
    }

    /// <summary>
    /// Playback states shared by view frames and view pages.
    /// </summary>
    public enum ViewFramePlayState
    {
        Playing,
        Paused,
        Stopped
    }
}
