using Telvonex.Core.Contracts;
using Telvonex.Onvif.Api;

namespace Telvonex.Onvif.Media
{
    /// <summary>
    /// A video source configuration: which source it reads, its bounds and optional rotation.
    /// </summary>
    public class VideoSourceConfiguration
    {
        /// <summary>
        /// Constructs an VideoSourceConfiguration from components
        /// </summary>
        /// <param name="id">The configuration ID</param>
        /// <param name="videoSource">The video source</param>
        /// <param name="name">The name</param>
        /// <param name="useCount">The count of how many profiles use the configuration</param>
        /// <param name="bounds">The configuration boundaries</param>
        public VideoSourceConfiguration(VideoSourceConfigurationId id, VideoSourceId videoSource, string name, int useCount, IntRectangle bounds, RotateMode? rotateMode, int? degree = 0)
        {
            // Only the id is required; the other parts are stored as given.
            Parameter.RequiresNotNull(id);

            Id = id;
            VideoSource = videoSource;
            Name = name;
            UseCount = useCount;
            Bounds = bounds;
            RotateMode = rotateMode;
            Degree = degree;
        }

        /// <summary>
        /// Gets the video source configuration ID.
        /// </summary>
        public VideoSourceConfigurationId Id { get; }

        /// <summary>
        /// Gets the video source.
        /// </summary>
        public VideoSourceId VideoSource { get; }

        /// <summary>
        /// Gets the name of the configuration
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the count of how many profiles are using this configuration
        /// </summary>
        public int UseCount { get; }

        /// <summary>
        /// Gets the video boundaries
        /// </summary>
        public IntRectangle Bounds { get; }

        /// <summary>
        /// Gets the rotate mode, or null when none is given.
        /// </summary>
        public RotateMode? RotateMode { get; }

        /// <summary>
        /// Gets the rotation degree, or null when none is given.
        /// </summary>
        public int? Degree { get; }
    }
}
