/*
 * Settings for the stream source: its non-null source string, jitter buffer targets and whether
 * frame times are ignored.
 */
using Telvonex.Core.Contracts;

namespace Telvonex.MediaEngine.Streaming
{
    public class SourceFilterConfiguration
    {
        /// <summary>
        /// When omitted, the video jitter buffer target defaults to 0, the audio target to 1000 and
        /// IgnoreFrameTime to false.
        /// </summary>
        public SourceFilterConfiguration(string source, uint targetJitterBufferDuration = 0, uint targetJitterBufferDurationForAudio = 1000, bool ignoreFrameTime = false)
        {
            Parameter.RequiresNotNull(source);

            Source = source;
            TargetJitterBufferDuration = targetJitterBufferDuration;
            TargetJitterBufferDurationForAudio = targetJitterBufferDurationForAudio;
            IgnoreFrameTime = ignoreFrameTime;
        }

        public string Source { get; }
        public uint TargetJitterBufferDuration { get; }
        public uint TargetJitterBufferDurationForAudio { get; }
        public bool IgnoreFrameTime { get; }
    }
}
