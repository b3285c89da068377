namespace Telvonex.Onvif.Media
{
    /// <summary>
    /// A video encoder configuration with its token and the count of profiles that use it.
    /// </summary>
    public class VideoEncoderConfigurationInfo
    {
        /// <summary>
        /// Constructs an VideoEncoderConfigurationInfo from components
        /// </summary>
        /// <param name="videoEncoderConfiguration">The configuration</param>
        /// <param name="useCount">The use count</param>
        public VideoEncoderConfigurationInfo(VideoEncoderConfigurationId id, VideoEncoderConfiguration videoEncoderConfiguration, int useCount)
        {
            Id = id;
            VideoEncoderConfiguration = videoEncoderConfiguration;
            UseCount = useCount;
        }

        /// <summary>
        /// Gets the video encoder ID
        /// </summary>
        public VideoEncoderConfigurationId Id { get; private set; }

        /// <summary>
        /// Gets the video encoder configuration
        /// </summary>
        public VideoEncoderConfiguration VideoEncoderConfiguration { get; private set; }

        /// <summary>
        /// Gets the count of how many profiles use this video encoder configuration 
        /// </summary>
        public int UseCount { get; private set; }
    }
}
