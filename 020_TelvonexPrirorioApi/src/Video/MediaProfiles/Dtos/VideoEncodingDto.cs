/*
 * Video encodings numbered 1 to 3, with H265 last; the default 0 matches no member.
 */
namespace Telvonex.PrirorioApi.Video.MediaProfiles.Dtos
{
    public enum VideoEncodingDto
    {
        H264 = 1,
        Mjpeg = 2,
        H265 = 3
    }
}
