/*
 * Disposable keyed store of media resources. TryAcquireResource reports success and returns the
 * resource through an out parameter.
 */
namespace MediaServer.Server
{
    using System;
    using MediaServer.MediaStreaming;

    public interface IMediaRequestServer : IDisposable
    {
        TimeSpan ResourceTimeout { get; }

        void AddResource(string key, IMediaResource resource);

        bool TryAcquireResource(string key, out IMediaResource resource);
    }
}
