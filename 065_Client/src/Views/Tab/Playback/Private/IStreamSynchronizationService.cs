/*
 * Declares a service that keeps registered streams synchronized to a common position within a
 * settable tolerance. Streams move from starting to registered by Guid, and the synchronization
 * state is exposed for reading.
 */
using Telvonex.MediaEngine.Streaming;

namespace Client.Views.Tab.Playback.Private;

internal interface IStreamSynchronizationService
{
    TimeSpan Tolerance { get; set; }

    bool ShouldResumePlayback { get; set; }

    StreamSynchronizationState SynchronizationState { get; }

    void RegisterStreamStarting(Guid id);

    void UnregisterStreamStarting(Guid id);

    void RegisterStream(Guid id, IStreamController controller);

    void UnregisterStream(Guid id);

    void SetPosition(DateTime? pos);

    /// <summary>
    /// Returns a nullable position; the slowest flag selects which stream position is reported.
    /// </summary>
    DateTime? GetPosition(bool slowest);
}
