/*
 * Describes one media profile by quality level, frame rate, resolution and encoding. The
 * resolution is kept as a string and the frame rate as an integer, and the constructor checks
 * neither.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.Cameras.Dtos
{
    public class MediaProfileDto
    {
        public MediaProfileDto(
            QualityLevelDto qualityLevel,
            int frameRate,
            string resolution,
            VideoEncodingDto videoEncoding)
        {
            QualityLevel = qualityLevel;
            FrameRate = frameRate;
            Resolution = resolution;
            VideoEncoding = videoEncoding;
        }

        public QualityLevelDto QualityLevel { get; }
        public int FrameRate { get; }
        public string Resolution { get; }
        public VideoEncodingDto VideoEncoding { get; }
    }
}
