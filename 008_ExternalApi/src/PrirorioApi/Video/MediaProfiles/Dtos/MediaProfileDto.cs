/*
 * Immutable description of one camera stream profile: its quality level, frame rate, resolution
 * and video encoding.
 */
namespace ExternalApi.PrirorioApi.Video.MediaProfiles.Dtos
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
        /// <summary>
        /// Resolution is free text, unlike the width and height integers of the snapshot
        /// ResolutionDto.
        /// </summary>
        public string Resolution { get; }
        public VideoEncodingDto VideoEncoding { get; }
    }
}
