/*
 * Video codecs numbered from 1, so Unknown is 5 and 0 is unnamed.
 */
namespace ExternalApi.AcsApi.Video.MediaProfiles.Dtos
{
    public enum VideoEncodingDto
    {
        H264 = 1,
        Mjpeg,
        H265,
        Mpeg4,
        Unknown
    }
}
