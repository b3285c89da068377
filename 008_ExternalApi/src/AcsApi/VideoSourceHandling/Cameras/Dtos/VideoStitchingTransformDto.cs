/*
 * Carries a stitching transform table as raw bytes, which stay null until set.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.Cameras.Dtos
{
    public class VideoStitchingTransformDto
    {
        public byte[] RawTransformTable { get; set; }
    }
}
