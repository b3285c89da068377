/*
 * Declares a playback hub keyed by tab id. Timelines join through RegisterPlayback, and the
 * camera, stream, state and selection calls each take a tabId that names the tab they concern. The
 * four Request methods line up by name with the four events above: recording change, camera
 * selection, speed ratio and play start.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Threading;
using Telvonex.MediaEngine.Streaming;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.TimeLine;

namespace Client.Views.Navigation.Playback
{
    public interface IPlaybackService
    {
        event EventHandler<AggregatedTimelineEventArgs> CurrentRecordingChanged;

        event EventHandler<CameraSelectionEventArgs> CameraSelectionChanged;

        event EventHandler<SpeedRatioEventArgs> SpeedRatioChanged;

        event EventHandler<EventArgs<Guid>> PlayStarted;

        void RegisterCamera(CameraModel camera, Guid tabId);
        void UnregisterCamera(CameraModel camera, Guid tabId);

        void RegisterStreamStarting(Guid id, Guid tabId);

        void UnregisterStreamStarting(Guid id, Guid tabId);

        void RegisterStream(Guid id, IStreamController controller, RecordingModel recordingModel, CameraModel camera, Guid tabId);

        void UnregisterStream(Guid id, Guid tabId);

        bool GetIsPaused(Guid tabId);

        DateTime GetPosition(Guid tabId);

        double GetPlaybackRate( Guid tabId );

        IReadOnlyList<EventModel> GetCurrentEvents(Guid tabId, CameraModel camera);

        IReadOnlyList<RecordingModel> GetCurrentRecordings(Guid tabId, CameraModel camera);

        void RegisterPlayback(IAggregatedTimelineViewModel timeline);
        /// <summary>
        /// Unregisters by tab id alone. RegisterPlayback instead passes the whole timeline, which
        /// carries its own TabId.
        /// </summary>
        void UnregisterPlayback(Guid tabId);

        void SelectCamera(CameraModel camera, Guid tabId);
        void UnselectCamera(CameraModel camera, Guid tabId);

        void RequestRecordingChanged(TimelineEventArgs e, bool forceReconnection, Guid tabId);

        void RequestCameraSelection(IEnumerable<CameraModel> cameras, Guid tabId);

        void RequestSpeedRateChange( double rate, Guid tabId );

        void RequestPlayStarted( Guid tabId );
    }
}
