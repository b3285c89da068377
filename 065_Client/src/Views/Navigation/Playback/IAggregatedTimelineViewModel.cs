using System;
using System.Collections.Generic;
using System.Windows.Input;
using Telvonex.Core.Threading;
using Telvonex.MediaEngine.Streaming;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.TimeLine;
using Client.Recordings.Export;

namespace Client.Views.Navigation.Playback
{
    public interface IAggregatedTimelineViewModel
    {
        /// <summary>
        /// Raised when a stream is registered, with the stream controller it uses.
        /// </summary>
        event EventHandler<EventArgs<IStreamController>> StreamRegistered;

        /// <summary>
        /// Asks the host to navigate to a camera; the timeline does not navigate by itself.
        /// </summary>
        event EventHandler<EventArgs<CameraModel>> NavigateToCameraRequest;

        /// <summary>
        /// Gets or sets the the command used to remove a view
        /// </summary>
        ICommand CloseCommand { get; set; }

        /// <summary>
        /// Gets the current tab id for this instance
        /// </summary>
        Guid TabId { get; set; }

        /// <summary>
        /// Gets the current tab group id for this instance
        /// </summary>
        Guid TabGroupId { get; set; }

        /// <summary>
        /// Gets the export timeline module
        /// </summary>
        IExportTimelineModule ExportTimelineModule { get; }

        /// <summary>
        /// Gets the timeline view model
        /// </summary>
        ITimelineViewModel TimelineViewModel { get; }

        /// <summary>
        /// Gets the current playback speed
        /// </summary>
        double PlaybackRate { get; }

        /// <summary>
        /// Gets the current recordings
        /// </summary>
        IDictionary<CameraModel,IReadOnlyList<RecordingModel>> CurrentRecordings { get; }

        /// <summary>
        /// Gets the current events
        /// </summary>
        IDictionary<CameraModel, IReadOnlyList<EventModel>> CurrentEvents { get; }

        /// <summary>
        /// Gets the timeline stream controller
        /// </summary>
        IAggregatedStreamController StreamControllers { get; }

        /// <summary>
        /// Gets the total pause state
        /// </summary>
        bool IsPaused { get; }

        /// <summary>
        /// Gets total buffering state
        /// </summary>
        bool IsBuffering { get; }

        /// <summary>
        /// Gets or sets the active in this instance
        /// </summary>
        bool IsActive { get; set; }

        /// <summary>
        /// Gets or sets the playback mode, true for playback, false for live
        /// </summary>
        bool IsPlaybackMode { get; set; }

        /// <summary>
        /// Sets the cameras
        /// </summary>
        /// <param name="cameras">Cameras</param>
        void SetCameras(IReadOnlyList<CameraModel> cameras);

        /// <summary>
        /// Register stream that is starting
        /// </summary>
        /// <param name="id">Unique stream id</param>
        void RegisterStreamStarting(Guid id);

        /// <summary>
        /// Unregister stream that is stopping
        /// </summary>
        /// <param name="id">Unique stream id</param>
        void UnregisterStreamStarting(Guid id);

        /// <summary>
        /// Register a stream that is starting
        /// </summary>
        /// <param name="id">Unique stream id</param>
        /// <param name="controller">Stream controller controlling the stream</param>
        /// <param name="recordingModel">Recording model</param>
        /// <param name="camera">Camera linked to the recording model</param>
        void RegisterStream(Guid id,IStreamController controller, RecordingModel recordingModel,CameraModel camera);

        /// <summary>
        /// Unregister a stream that is stopping
        /// </summary>
        /// <param name="id">Unique stream id</param>
        void UnregisterStream(Guid id);

        /// <summary>
        /// Select camera
        /// </summary>
        /// <param name="camera">Camera to select</param>
        void SelectCamera(CameraModel camera);

        /// <summary>
        /// Unselect camera
        /// </summary>
        /// <param name="camera">Camera to unselect</param>
        void UnselectCamera(CameraModel camera);

        /// <summary>
        /// Get current position
        /// </summary>
        /// <returns>Local time position for the timeline across all cameras</returns>
        DateTime GetCurrentPosition();

        /// <summary>
        /// Go to position
        /// </summary>
        /// <param name="position">The position to go to</param>
        void GoToPosition(DateTime? position);

        /// <summary>
        /// Set speed
        /// </summary>
        /// <param name="speed">Speed ratio</param>
        void SetPlaybackRate(double speed);
    }
}
