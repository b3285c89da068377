/*
 * Write filter that passes every frame on to Output unchanged and invokes OnFirstVideoFrame once,
 * for the first video frame it sees; Start, Stop and GetFilterInfo delegate to Output.
 */
using Telvonex.MediaStreaming;
using System;
using static Telvonex.MediaStreaming.MajorFormat;

namespace AcsCore.MediaStreaming
{
    public class OnFirstVideoFrameWriteFilter : IWriteFilter<MediaFrame>
    {
        private bool hasSeenVideo;

        public IWriteFilter<MediaFrame> Output { get; set; }
        public Action<MediaFrame> OnFirstVideoFrame { get; set; }

        public void Write(MediaFrame mediaItem)
        {
            if (mediaItem.MajorFormat == Video && !hasSeenVideo)
            {
                OnFirstVideoFrame?.Invoke(mediaItem);
                // The flag is never cleared, so later video frames, even after Stop and Start, do
                // not invoke the callback again.
                hasSeenVideo = true;
            }
            Output.Write(mediaItem);
        }

        public void Start()
        {
            Output.Start();
        }

        public void Stop()
        {
            Output.Stop();
        }

        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(nameof(OnFirstVideoFrameWriteFilter), GetHashCode(), Output.GetFilterInfo());
        }
    }
}
