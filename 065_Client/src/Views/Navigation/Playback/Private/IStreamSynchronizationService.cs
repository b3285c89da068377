/*
 * Declares internal stream synchronization with a time tolerance and pause, buffering and
 * adding-stream state. It registers starting and started streams by id, and sets or reads a
 * nullable position.
 */
using System;
using Telvonex.MediaEngine.Streaming;

namespace Client.Views.Navigation.Playback.Private
{
    internal interface IStreamSynchronizationService
    {
        TimeSpan Tolerance { get; set; }
        bool IsPaused { get; set; }
        bool IsBuffering { get; }
        bool IsAddingStream { get; }

        void RegisterStreamStarting(Guid id);
        void UnregisterStreamStarting(Guid id);

        void RegisterStream(Guid id,IStreamController controller);

        void UnregisterStream(Guid id);

        void SetPosition( DateTime? pos );

        DateTime? GetPosition( bool slowest );
    }
}
