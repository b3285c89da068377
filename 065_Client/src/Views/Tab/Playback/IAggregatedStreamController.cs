/*
 * Declares a controller that aggregates several stream controllers behind one playback state. A
 * single graph state, position, pause and buffering flag are exposed with change events. Streams
 * are keyed by Guid: RegisterStreamStarting and RegisterStream each have an Unregister
 * counterpart. RegisterStream ties the controller to its recording and camera.
 */
using System.ComponentModel;
using Telvonex.Core.Threading;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.TimeLine;

namespace Client.Views.Tab.Playback;

public interface IAggregatedStreamController : INotifyPropertyChanged
{
    event EventHandler<EventArgs<FilterGraphState>> StateChanged;

    event EventHandler<AggregatedMediaEndedEventArgs> MediaEnded;

    event EventHandler<EventArgs<bool>> BufferingChanged;

    event EventHandler PlayStarted;

    FilterGraphState GraphState { get; }

    /// <summary>
    /// The position is nullable, so both reads and writes may carry no position at all.
    /// </summary>
    DateTime? UtcPosition { get; set; }

    /// <summary>
    /// IsStreamPaused is read-only while IsPaused is settable, so these are two separate pause
    /// states.
    /// </summary>
    bool IsStreamPaused { get; }

    bool IsPaused { get; set; }

    bool IsAddingStream { get; }

    bool IsBuffering { get; }

    bool IsEmpty { get; }

    int Count { get; }

    void Pause(bool remember = true);

    /// <summary>
    /// remember defaults to true and sendEvent to false, so a bare Play() uses both defaults.
    /// </summary>
    void Play(bool remember = true, bool sendEvent = false);

    void Step(int steps);

    void RegisterStreamStarting(Guid id);

    void UnregisterStreamStarting(Guid id);

    void RegisterStream(Guid id, IStreamController controller, RecordingModel recordingModel, CameraModel camera);

    void UnregisterStream(Guid id);
}
