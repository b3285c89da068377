/*
 * Maps a video encoding value to its localized display name.
 */
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Cameras.MediaProfiles.Private
{
    internal static class VideoEncodingDtoExtension
    {
        public static string ToDisplayString(this VideoEncodingDto encoding)
        {
            switch (encoding)
            {
                case VideoEncodingDto.H264:
                    return Properties.Resources.MediaProfiles_VideoFormatToStringConverter_H264;
                case VideoEncodingDto.Jpeg:
                    return Properties.Resources.MediaProfiles_VideoFormatToStringConverter_Mjpeg;
                case VideoEncodingDto.Mpeg4:
                    return Properties.Resources.MediaProfiles_VideoFormatToStringConverter_Mpeg4;
                // Any value other than the three listed, including values added to the enum later,
                // shows the Unknown text.
                default:
                    return Properties.Resources.MediaProfiles_VideoFormatToStringConverter_Unknown;
            }
        }
    }
}
