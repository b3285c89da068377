/*
 * Keeps only video frames, starting at the most recent sync point. GetPreRollFrames returns them
 * with every frame but the last rebuilt with the third constructor argument set to true; the last
 * frame is returned as stored.
 */
using Telvonex.MediaStreaming;
using System.Collections.Generic;
using System.Linq;
using static Telvonex.MediaStreaming.MajorFormat;

namespace AcsCore.MediaStreaming
{
    internal class PreRollBuffer : IPreRollBuffer
    {
        private readonly List<MediaFrame> mediaFrames;

        public PreRollBuffer()
        {
            mediaFrames = new List<MediaFrame>();
        }

        public uint Count => (uint)mediaFrames.Count;

        public void AddFrame(MediaFrame frame)
        {
            if (frame.MajorFormat == Video)
            {
                if (frame.IsSyncPoint)
                {
                    // A sync point discards the older group, so the first buffered frame is always
                    // a sync point.
                    mediaFrames.Clear();
                }
                else if (!mediaFrames.Any())
                {
                    // Non-sync frames arriving while the buffer is empty are dropped.
                    return;
                }

                mediaFrames.Add(frame);
            }
        }

        public IReadOnlyList<MediaFrame> GetPreRollFrames()
        {
            // Take(Count - 1) leaves out the last frame; on an empty buffer it takes nothing and
            // LastOrDefault below yields null.
            var result = mediaFrames.Take(mediaFrames.Count - 1).Select(GetAsPreRollFrame).ToList();

            var lastFrame = mediaFrames.LastOrDefault();
            if (lastFrame != null)
            {
                result.Add(lastFrame);
            }

            return result;
        }

        private static MediaFrame GetAsPreRollFrame(MediaFrame frame)
        {
            if (frame.MajorFormat == Video)
            {
                return new MediaFrame(frame.MajorFormat, frame.FrameType, true, frame.StartTime, frame.Data);
            }
            return frame;
        }
    }
}
