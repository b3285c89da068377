/*
 * Immutable media profile made of a quality level, an integer frame rate, a resolution kept as a
 * single string rather than width and height, and a video encoding, all stored as passed.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.MediaProfiles.Dtos
{
    public class MediaProfileDto
    {
        public MediaProfileDto(QualityLevelDto qualityLevel, int framerate, string resolution, VideoEncodingDto videoEncoding)
        {
            QualityLevel = qualityLevel;
            Framerate = framerate;
            Resolution = resolution;
            VideoEncoding = videoEncoding;
        }

        public QualityLevelDto QualityLevel { get; }
        public int Framerate { get; }
        public string Resolution { get; }
        public VideoEncodingDto VideoEncoding { get; }
    }
}
