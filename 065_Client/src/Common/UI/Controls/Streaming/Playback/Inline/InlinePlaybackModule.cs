/*
 * Playback module for inline use that differs from the general one in two ways. Its constructor
 * also registers an export-icon filter module with the timeline view model, and it offers seeking
 * but no position readout. GoToPosition sets the first-search flag, pushes the time to the stream
 * controller if one exists, and always moves the timeline, so both stay on the same time.
 */
using JetBrains.Annotations;
using System.Windows;
using Telvonex.MediaEngine.Streaming;
using Client.Common.UI.Controls.CameraViewButtons;
using Client.Common.UI.Controls.Streaming.CameraStream;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI.Controls.TimeLine.TimelineFilter;
using Client.Common.UI.Customization;
using Client.Views.Cameras;
using Client.Views.Settings;
using Client.Views.Tab.Playback;
using Client.Views.Tab.Playback.Settings;
using Telvonex.UI.UIDispatcher;
using Client.Application.Hotkey;
using Client.Recordings.Scrubbing;

namespace Client.Common.UI.Controls.Streaming.Playback.Inline
{
    public class InlinePlaybackModule : PlaybackModuleBase
    {
        public InlinePlaybackModule([NotNull] IExportIconFilterTimelineModule exportIconFilterTimelineModule, [NotNull] ICustomizationClientSettings customizationClientSettings, [NotNull] IScrubbingStateService scrubbingStateService, [NotNull] IRenderingClientSettings renderingClientSettings, [NotNull] ITimelineViewModel timelineViewModel, [NotNull] IDispatcherService dispatcherService, [NotNull] ILiveViewUserSettings liveViewUserSettings, [NotNull] ITimelineFilterControlViewModel timelineFilterControlViewModel, [NotNull] IPlaybackAuditLog playbackAuditLog, [NotNull] IHotkeyContinuousService hotkeyContinuouService, [NotNull] Func<ICameraStreamModule, ICameraViewButtonControlViewModel> cameraViewButtonControlViewModelProvider, [NotNull] IExclusivelyListeningNotificationService exclusivelyListeningNotificationService, [NotNull] IRecordingUserSettings recordingUserSettings)
            : base(customizationClientSettings, scrubbingStateService, renderingClientSettings, timelineViewModel, dispatcherService, liveViewUserSettings, timelineFilterControlViewModel, playbackAuditLog, hotkeyContinuouService, cameraViewButtonControlViewModelProvider, exclusivelyListeningNotificationService, recordingUserSettings)
        {
            // Runs after the base constructor by language order, so TimelineViewModel has already
            // been set up by the base when the extra module is registered.
            TimelineViewModel.RegisterModule(exportIconFilterTimelineModule);
        }

        /// <summary>
        /// Moves the stream controller to the suggested position.
        /// May not follow suggestion if requested position is outside available time range.
        /// </summary>
        /// <param name="position">position to move to.</param>
        public void GoToPosition(DateTime position)
        {
            // Set on every call, whether or not a stream controller exists yet.
            FirstTimeSearchDone = true;
            if (StreamController != null)
            {
                // Only reached when a controller exists; otherwise the seek reaches the timeline
                // alone.
                StreamController.UtcPosition = position;
            }

            // Always moved, so the timeline shows the requested time even before playback has a
            // controller.
            TimelineViewModel.Position = position;
        }
    }
}
