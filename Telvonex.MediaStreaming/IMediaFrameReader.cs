using System;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// A source of media frames read from storage.
    /// </summary>
    public interface IMediaFrameReader : IMediaFrameReadFilter, ISourceFilter, IDisposable
    {
    }
}
