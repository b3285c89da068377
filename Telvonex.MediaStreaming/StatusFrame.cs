using System;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// A frame telling the reader of a stream whether the data rate limiter is dropping frames.
    /// Its data is one byte: 1 when limiting.
    /// </summary>
    public class StatusFrame : MediaFrame
    {
        public StatusFrame(bool isDataRateLimitActive)
            : base(MajorFormat.Status, FrameType.SyncPoint, false, DateTime.UtcNow, new[] { isDataRateLimitActive ? (byte)1 : (byte)0 })
        {
            this.IsDataRateLimitActive = isDataRateLimitActive;
        }

        public bool IsDataRateLimitActive { get; }
    }
}
