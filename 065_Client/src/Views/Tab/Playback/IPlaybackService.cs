/*
 * Declares a service that coordinates playback across tabs, with every per-tab call keyed by a tab
 * Guid. Timelines join through RegisterPlayback and leave through UnregisterPlayback by tab id.
 * Cameras and streams register per tab. The Request methods pair with the four events for
 * recording changes, camera selection, speed ratio and play start. Start and Stop bracket the
 * service.
 */
using Telvonex.Core.Threading;
using Telvonex.MediaEngine.Streaming;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.TimeLine;

namespace Client.Views.Tab.Playback;

public interface IPlaybackService
{
    event EventHandler<AggregatedTimelineEventArgs>? CurrentRecordingChanged;

    event EventHandler<CameraSelectionEventArgs>? CameraSelectionChanged;

    event EventHandler<SpeedRatioEventArgs>? SpeedRatioChanged;

    event EventHandler<EventArgs<Guid>>? PlayStarted;

    void Start();

    void Stop();

    void RegisterCamera(CameraModel camera, Guid tabId);

    void UnregisterCamera(CameraModel camera, Guid tabId);

    void RegisterStreamStarting(Guid id, Guid tabId);

    void UnregisterStreamStarting(Guid id, Guid tabId);

    void RegisterStream(Guid id, IStreamController controller, RecordingModel recordingModel, CameraModel camera, Guid tabId);

    void UnregisterStream(Guid id, Guid tabId);

    bool GetIsPaused(Guid tabId);

    DateTime GetPosition(Guid tabId);

    double GetPlaybackRate(Guid tabId);

    IReadOnlyList<EventModel> GetCurrentEvents(Guid tabId, CameraModel camera);

    IReadOnlyList<RecordingModel> GetCurrentRecordings(Guid tabId, CameraModel camera);

    /// <summary>
    /// Takes the whole timeline view model, while unregistering needs only its tab id.
    /// </summary>
    void RegisterPlayback(IAggregatedTimelineViewModel timeline);

    void UnregisterPlayback(Guid tabId);

    void SelectCamera(CameraModel camera, Guid tabId);

    void UnselectCamera(CameraModel camera, Guid tabId);

    /// <summary>
    /// forceReconnection is passed alongside the timeline event arguments for the given tab.
    /// </summary>
    void RequestRecordingChanged(TimelineEventArgs e, bool forceReconnection, Guid tabId);

    void RequestCameraSelection(IEnumerable<CameraModel> cameras, Guid tabId);

    void RequestSpeedRateChange(double rate, Guid tabId);

    void RequestPlayStarted(Guid tabId);
}
