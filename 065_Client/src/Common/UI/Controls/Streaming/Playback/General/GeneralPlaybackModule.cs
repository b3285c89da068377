/*
 * Playback module that adds seeking and a position readout on top of PlaybackModuleBase, whose
 * constructor receives every injected service. GoToPosition pushes one time into both the stream
 * controller, when there is one, and the timeline view model, so the two show the same moment.
 * GetStreamControllerPosition reads the other way: it uses the renderer's UTC time only while the
 * graph is paused or running with a non-negative position. In every other case it falls back to
 * the timeline position.
 */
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
using Telvonex.MediaEngine.Streaming.Data;

namespace Client.Common.UI.Controls.Streaming.Playback.General
{
    public class GeneralPlaybackModule : PlaybackModuleBase
    {
        public GeneralPlaybackModule(ICustomizationClientSettings customizationClientSettings, IScrubbingStateService scrubbingStateService, IRenderingClientSettings renderingClientSettings, ITimelineViewModel timelineViewModel, IDispatcherService dispatcherService, ILiveViewUserSettings liveViewUserSettings, ITimelineFilterControlViewModel timelineFilterControlViewModel, IPlaybackAuditLog playbackAuditLog, IHotkeyContinuousService hotkeyContinuouService, Func<ICameraStreamModule, ICameraViewButtonControlViewModel> cameraViewButtonControlViewModelProvider, IExclusivelyListeningNotificationService exclusivelyListeningNotificationService, IRecordingUserSettings recordingUserSettings)
            : base(customizationClientSettings, scrubbingStateService, renderingClientSettings, timelineViewModel, dispatcherService, liveViewUserSettings, timelineFilterControlViewModel, playbackAuditLog, hotkeyContinuouService, cameraViewButtonControlViewModelProvider, exclusivelyListeningNotificationService, recordingUserSettings)
        {
        }

        /// <summary>
        /// Moves the stream controller to the suggested position.
        /// May not follow suggestion if requested position is outside available time range.
        /// </summary>
        /// <param name="position">position to move to.</param>
        public void GoToPosition(DateTime position)
        {
            // The flag is set on every call, even when no stream controller exists yet.
            FirstTimeSearchDone = true;
            if (StreamController != null)
            {
                StreamController.UtcPosition = position;
            }

            // The timeline is moved unconditionally, so with no controller the requested time
            // still shows on the timeline and is what GetStreamControllerPosition then returns.
            TimelineViewModel.Position = position;
        }

        /// <summary>
        /// Gets the stream controller position. If the stream controller has not started playing the live/recording session
        /// the timeline position is returned instead.
        /// </summary>
        /// <returns><see cref="DateTime" /> with timestamp.</returns>
        public DateTime GetStreamControllerPosition()
        {
            // Read once into a local so the null check and the reads below all work on the same
            // controller, even if the property changes in between.
            var streamController = StreamController;
            var graphStateOrDefault = streamController?.GraphState;
            // Falls back when there is no controller, when the graph is in any state other than
            // Paused or Running (a null state fails both comparisons), or when the position is
            // negative.
            if (streamController == null ||
                (graphStateOrDefault != FilterGraphState.Paused && graphStateOrDefault != FilterGraphState.Running) ||
                streamController.Position < TimeSpan.Zero)
            {
                return TimelineViewModel.Position;
            }

            var currentUtcPositionFromRenderer = streamController.CurrentUtcPositionFromRenderer;
            // A renderer time of null or DateTime.MinValue counts as no time yet, and the timeline
            // position is returned instead.
            return currentUtcPositionFromRenderer == null || currentUtcPositionFromRenderer == DateTime.MinValue ? TimelineViewModel.Position : currentUtcPositionFromRenderer.Value;
        }
    }
}
