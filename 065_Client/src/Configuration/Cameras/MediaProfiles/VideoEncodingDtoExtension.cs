/*
 * Turns a video encoding value into its localized display name. The five known encodings each have
 * their own resource. Any other value, including one added to the enum later, falls back to the
 * Unknown resource.
 */
using WindowsClientApi.Streaming.MediaStreaming;
using Client.Properties;

namespace Client.Configuration.Cameras.MediaProfiles;

internal static class VideoEncodingDtoExtension
{
    public static string ToDisplayString(this VideoEncodingDto encoding)
    {
        return encoding switch
        {
            VideoEncodingDto.H264 => Resources.MediaProfiles_VideoFormatToStringConverter_H264,
            VideoEncodingDto.H265 => Resources.MediaProfiles_VideoFormatToStringConverter_H265,
            VideoEncodingDto.Mjpeg => Resources.MediaProfiles_VideoFormatToStringConverter_Mjpeg,
            VideoEncodingDto.Mpeg4 => Resources.MediaProfiles_VideoFormatToStringConverter_Mpeg4,
            VideoEncodingDto.AV1 => Resources.MediaProfiles_VideoFormatToStringConverter_Av1,
            _ => Resources.Unknown,
        };
    }
}
