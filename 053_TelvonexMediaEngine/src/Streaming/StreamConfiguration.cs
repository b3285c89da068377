/*
 * Gathers everything needed to open one stream. It holds the source, decoder, video transform and
 * renderer settings, plus audio rendering, camera name and the start position and playback rate.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.MediaEngine.Dewarp;

namespace Telvonex.MediaEngine.Streaming
{
    public class StreamConfiguration
    {
        /// <summary>
        /// Optional values: cameraName defaults to empty, initialUtcPosition to null and
        /// initialPlaybackRate to 1.0. None of these are checked.
        /// </summary>
        public StreamConfiguration(bool renderAudio, TimeSpan initialPosition, SourceFilterConfiguration sourceFilterConfiguration, DecoderConfiguration decoderConfiguration, VideoTransformConfiguration videoTransformConfiguration, RendererConfiguration rendererConfiguration, string cameraName = "", DateTime? initialUtcPosition = null, double initialPlaybackRate = 1.0)
        {
            // All four sub-configurations must be non-null. Callers with no video transform pass
            // VideoTransformConfiguration.NoVideoTransform instead of null.
            Parameter.RequiresNotNull(sourceFilterConfiguration);
            Parameter.RequiresNotNull(decoderConfiguration);
            Parameter.RequiresNotNull(videoTransformConfiguration);
            Parameter.RequiresNotNull(rendererConfiguration);

            RenderAudio = renderAudio;
            CameraName = cameraName;
            InitialPosition = initialPosition;
            DecoderConfiguration = decoderConfiguration;
            RendererConfiguration = rendererConfiguration;
            VideoTransformConfiguration = videoTransformConfiguration;
            SourceFilterConfiguration = sourceFilterConfiguration;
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
        public VideoTransformConfiguration VideoTransformConfiguration { get; }
        public RendererConfiguration RendererConfiguration { get; }
        /// <summary>
        /// True exactly when an absolute UTC start is given. For example, new DateTime(...) makes
        /// it true, and the default null makes it false.
        /// </summary>
        public bool IsUsingNewRecordingApi { get { return InitialUtcPosition != null; } }
    }
}
