/*
 * Declares the view model for a tab's aggregated timeline. It is identified by TabId and
 * TabGroupId and exposes the stream controller aggregate together with timeline and export
 * modules. Cameras are set as a list and selected or unselected one at a time. Stream registration
 * methods mirror those on the stream controller, keyed by Guid.
 */
using System.Windows.Input;
using Telvonex.Core.Threading;
using Telvonex.MediaEngine.Streaming;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.TimeLine;
using Client.Recordings.Export;

namespace Client.Views.Tab.Playback;

public interface IAggregatedTimelineViewModel
{
    event EventHandler<EventArgs<IStreamController>> StreamRegistered;

    event EventHandler<EventArgs<CameraModel>> NavigateToCameraRequest;

    ICommand CloseCommand { get; set; }

    Guid TabId { get; set; }

    Guid TabGroupId { get; set; }

    IExportTimelineModule ExportTimelineModule { get; }

    ITimelineViewModel TimelineViewModel { get; }

    double PlaybackRate { get; }

    /// <summary>
    /// Both dictionaries map each camera to a read-only list, so callers can swap a camera's list
    /// but not edit it in place.
    /// </summary>
    IDictionary<CameraModel, IReadOnlyList<RecordingModel>> CurrentRecordings { get; }

    IDictionary<CameraModel, IReadOnlyList<EventModel>> CurrentEvents { get; }

    IAggregatedStreamController StreamControllers { get; }

    bool IsPaused { get; }

    bool IsBuffering { get; }

    bool IsActive { get; set; }

    bool IsPlaybackMode { get; set; }

    bool AutoPlay { get; set; }

    void SetCameras(IReadOnlyList<CameraModel> cameras);

    void RegisterStreamStarting(Guid id);

    void UnregisterStreamStarting(Guid id);

    void RegisterStream(Guid id, IStreamController controller, RecordingModel recordingModel, CameraModel camera);

    void UnregisterStream(Guid id);

    void SelectCamera(CameraModel camera);

    void UnselectCamera(CameraModel camera);

    /// <summary>
    /// Returns a non-nullable DateTime, unlike GoToPosition, which accepts null.
    /// </summary>
    DateTime GetCurrentPosition();

    void GoToPosition(DateTime? position);

    /// <summary>
    /// Only a setter method is declared; PlaybackRate itself is read-only.
    /// </summary>
    void SetPlaybackRate(double speed);
}
