/*
 * Immutable media profile holding a quality level, frame rate, resolution and video encoding.
 * Resolution is a free-form string here, unlike the integer width and height pair in
 * ResolutionDto, and no value is validated.
 */
namespace Telvonex.PrirorioApi.Video.MediaProfiles.Dtos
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
