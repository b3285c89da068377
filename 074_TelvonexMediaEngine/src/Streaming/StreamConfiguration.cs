/*
 * Gathers everything needed to open and play one stream: whether audio is rendered, the starting
 * position and playback rate, an optional camera name and UTC start time, and the source, decoder,
 * dewarp and renderer settings. The four sub-configurations are checked with
 * Parameter.RequiresNotNull before any property is set, so a stream without dewarp passes
 * DewarpConfiguration.NoDewarp instead of null. Every property is get-only.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.MediaEngine.Dewarp;

namespace Telvonex.MediaEngine.Streaming
{
public class StreamConfiguration
{
    public StreamConfiguration(
            bool renderAudio,
            TimeSpan initialPosition,
            SourceFilterConfiguration sourceFilterConfiguration,
            DecoderConfiguration decoderConfiguration,
            DewarpConfiguration dewarpConfiguration,
            RendererConfiguration rendererConfiguration,
            string cameraName = "",
            DateTime? initialUtcPosition = null,
            double initialPlaybackRate = 1.0)
    {
        Parameter.RequiresNotNull(sourceFilterConfiguration);
        Parameter.RequiresNotNull(decoderConfiguration);
        Parameter.RequiresNotNull(dewarpConfiguration);
        Parameter.RequiresNotNull(rendererConfiguration);

        RenderAudio = renderAudio;
        CameraName = cameraName;
        InitialPosition = initialPosition;
        DecoderConfiguration = decoderConfiguration;
        RendererConfiguration = rendererConfiguration;
        DewarpConfiguration = dewarpConfiguration;
        SourceFilterConfiguration = sourceFilterConfiguration;
        // InitialUtcPosition may stay null while InitialPosition is always stored; nothing here
        // picks one over the other.
        InitialUtcPosition = initialUtcPosition;
        InitialPlaybackRate = initialPlaybackRate;
    }

    public bool RenderAudio { get; }
    public string CameraName { get; }
    public TimeSpan InitialPosition { get; }
    public double InitialPlaybackRate { get; }
    public DateTime? InitialUtcPosition { get; }
    public SourceFilterConfiguration SourceFilterConfiguration { get; }
    public DecoderConfiguration DecoderConfiguration { get; }
    public DewarpConfiguration DewarpConfiguration { get; }
    public RendererConfiguration RendererConfiguration { get; }
}
}
