/*
 * Video codec of a profile or recording, numbered from H264 = 1.
 */
namespace ExternalApi.PrirorioApi.Video.MediaProfiles.Dtos
{
    public enum VideoEncodingDto
    {
        H264 = 1,
        Mjpeg,
        H265
    }
}
