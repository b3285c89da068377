/*
 * Media frame write filter that also exposes IsDataRateLimited and its change event.
 */
using System;
using Telvonex.MediaStreaming;

namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    public interface IStatusFrameFilter : IMediaFrameWriteFilter
    {
        event EventHandler<EventArgs> IsDataRateLimitedChanged;

        bool IsDataRateLimited { get; }
    }
}
