/*
 * Groups the camera and rendering choices of one stream into a single mutable object: every
 * property has a public setter, so the values can change after construction.
 */
using Telvonex.MediaEngine.Streaming.Data;
using Client.Common.Cameras.Data;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Views.Cameras.Private.Streaming
{
    /// <summary>
    /// A session object used for performance optimization to eliminate redundant stream updates.
    /// </summary>
    internal class StreamSession
    {
        /// <summary>
        /// Copies the five arguments as given, with no null or range checks; a null camera is
        /// stored as is.
        /// </summary>
        public StreamSession(CameraModel camera, FillMode fillMode, WindowsClientApi.Streaming.MediaStreaming.QualityLevel qualityLevel, bool useDewarp, bool renderAudio)
        {
            this.Camera = camera;
            this.FillMode = fillMode;
            this.QualityLevel = qualityLevel;
            this.UseDewarp = useDewarp;
            this.RenderAudio = renderAudio;
        }

        public bool RenderAudio { get; set; }
        public CameraModel Camera { get; set; }

        public FillMode FillMode { get; set; }

        /// <summary>
        /// Written with its full namespace, which pins this property to the WindowsClientApi
        /// QualityLevel type.
        /// </summary>
        public WindowsClientApi.Streaming.MediaStreaming.QualityLevel QualityLevel { get; set; }

        public bool UseDewarp { get; set; }
    }
}
