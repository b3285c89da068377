/*
 * Disposable media resource that can be stopped or shut down.
 */
namespace MediaServer.MediaStreaming
{
    using System;

    public interface IMediaResource : IDisposable
    {
        void Stop();
        void Shutdown();
    }
}
