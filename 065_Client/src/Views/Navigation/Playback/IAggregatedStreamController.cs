using System;
using System.ComponentModel;
using Telvonex.Core.Threading;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.TimeLine;

namespace Client.Views.Navigation.Playback
{
    /// <summary>
    /// Drives all recording streams in one playback tab as one unit: shared position, pause, speed
    /// steps and buffering.
    /// </summary>
    public interface IAggregatedStreamController : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the current aggregated state
        /// </summary>
        FilterGraphState GraphState { get; }

        /// <summary>
        /// Gets or sets the playback position across all streams
        /// </summary>
        DateTime? UtcPosition { get; set; }

        /// <summary>
        /// Getting if the stream is paused
        /// </summary>
        bool IsStreamPaused { get; }

        /// <summary>
        /// Gets or sets a value if the stream is paused
        /// </summary>
        bool IsPaused { get; set; }

        /// <summary>
        /// Gets whether any stream is adding
        /// </summary>
        bool IsAddingStream { get; }

        /// <summary>
        /// Gets whether any stream is buffering
        /// </summary>
        bool IsBuffering { get; }

        /// <summary>
        /// Gets whether there are any not streams registered
        /// </summary>
        bool IsEmpty { get; }

        /// <summary>
        /// Gets the number of streams registered
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Notifies of a buffering change, this will only fire once per change
        /// </summary>
        event EventHandler<EventArgs<bool>> BufferingChanged;

        /// <summary>
        /// Notifies on stream state change
        /// </summary>
        event EventHandler<EventArgs<FilterGraphState>> StateChanged;

        /// <summary>
        /// Notifies than a play was started via UI action
        /// </summary>
        event EventHandler PlayStarted;

        /// <summary>
        /// Notifies media has ended
        /// </summary>
        event EventHandler<AggregatedMediaEndedEventArgs> MediaEnded;

        /// <summary>
        /// Pause timeline
        /// </summary>
        /// <param name="remember">Remember if it was paused or not</param>
        void Pause(bool remember = true);

        /// <summary>
        /// Play timeline
        /// </summary>
        /// <param name="remember">Remember if it was played or not</param>
        /// <param name="sendEvent">If the method call should send event PlayStarted</param>
        void Play(bool remember = true, bool sendEvent = false);

        /// <summary>
        /// Step forward n-steps
        /// </summary>
        /// <param name="steps">Frames to step</param>
        void Step(int steps);

        /// <summary>
        /// Register a stream that is starting
        /// </summary>
        /// <param name="id">Unique stream id</param>
        void RegisterStreamStarting(Guid id);

        /// <summary>
        /// Unregister a stream that is stopping
        /// </summary>
        /// <param name="id">Unique stream id</param>
        void UnregisterStreamStarting(Guid id);

        /// <summary>
        /// Register a stream that is starting
        /// </summary>
        /// <param name="id">Unique stream id</param>
        /// <param name="controller">Controller that controls the stream</param>
        /// <param name="recordingModel">Recording model</param>
        /// <param name="camera">Camea linked to recording model</param>
        void RegisterStream(Guid id, IStreamController controller, RecordingModel recordingModel, CameraModel camera);

        /// <summary>
        /// Unregister a stream that is stopping
        /// </summary>
        /// <param name="id">Unique stream id</param>
        void UnregisterStream(Guid id);

    }
}
