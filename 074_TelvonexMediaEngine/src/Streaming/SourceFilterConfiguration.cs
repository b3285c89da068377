/*
 * Describes where a stream is read from and its target jitter buffer durations for video and
 * audio.
 */
using Telvonex.Core.Contracts;

namespace Telvonex.MediaEngine.Streaming
{
public class SourceFilterConfiguration
{
    /// <summary>
    /// If omitted, the video jitter target is 0 and the audio target is 0x3E8, which is 1000.
    /// </summary>
    public SourceFilterConfiguration(string source, uint targetJitterBufferDuration = 0, uint targetJitterBufferDurationForAudio = 0x3E8)
    {
        // The source is checked before any property is assigned.
        Parameter.RequiresNotNull(source);
        Source = source;
        TargetJitterBufferDuration = targetJitterBufferDuration;
        TargetJitterBufferDurationForAudio = targetJitterBufferDurationForAudio;
    }

    public string Source { get; }
    public uint TargetJitterBufferDuration { get; }
    public uint TargetJitterBufferDurationForAudio { get; }
}
}
