/*
 * View page contract that tracks a root view frame and a selected frame, and announces when the
 * selection changes. Playback state, refresh, snapshots, PTZ stop, presets and split-view stepping
 * are exposed here. Comparisons against layout items and view frames tell whether the page already
 * shows them.
 */
using System;
using Client.LiveView.Views.Data;

namespace Client.LiveView.Views.UI
{
    public interface IViewPageViewModel
    {
        event EventHandler<SelectedViewFrameChangedEventArgs> SelectedViewFrameChanged;

        IViewFrameViewModel SelectedViewFrameViewModel { get; set; }
        IViewFrameViewModel ViewFrameViewModel { get; }
        IViewPageContainer ViewPageContainer { get; }
        ViewFramePlayState PlayState { get; set; }
        bool HasModel { get; }
        bool CanShowPlayback { get; }

        /// <summary>
        /// These delegates are set from outside, so the host supplies the single-view toggle and
        /// the navigation and single-view checks.
        /// </summary>
        Action ToggleSplitViewSingleView { get; set; }
        Func<bool> CanNavigateFunc { get; set; }
        Func<bool> IsInSingleViewFunc { get; set; }

        void Navigate(IViewFrameViewModel viewFrame);
        void Refresh();
        bool HasSameLayoutItem(LayoutItem layoutItem);

        /// <summary>
        /// Compares a LayoutItem to the viewFrameViewModel in this PageViewModel and return true if its equal
        /// </summary>
        bool HasSameViewFrame(ViewFrame viewFrame);
        bool SetToHotspot(LayoutItem layoutItem);
        bool CanTakeSnapshot();
        bool TakeSnapshot(bool openFolder);
        void StopPtzMovement(IViewPageViewModel viewPageViewModel);
        /// <summary>
        /// Preset and split-view methods return a bool result to the caller.
        /// </summary>
        bool GotoPreset(int presetIndex);
        bool GotoNextPreset();
        bool GotoPreviousPreset();
        bool SplitViewNextView();
        bool SplitViewPreviousView();
    }
}
