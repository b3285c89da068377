/*
 * One media profile of a camera: quality level, frame rate, video encoding, and a resolution kept
 * as a string rather than as width and height.
 */
namespace ExternalApi.AcsApi.Video.MediaProfiles.Dtos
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
