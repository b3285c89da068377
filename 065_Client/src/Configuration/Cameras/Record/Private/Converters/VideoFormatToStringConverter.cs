/*
 * Converts between video format values and their localized display names from the resources, in
 * both directions. ToString holds the value-to-name mapping and Convert uses it; ConvertBack
 * compares text against the same resource strings.
 */
using System;
using System.Windows.Data;
using WindowsClientApi.Streaming.MediaStreaming.Obsolete;
using Client.Properties;

namespace Client.Configuration.Cameras.Record.Private.Converters
{
    internal class VideoFormatToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            // Any non-null value must be a VideoFormatDto, or the cast throws.
            return ToString((VideoFormatDto)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            string videoFormatString = (string)value;
            // Exact, case-sensitive comparisons in the order H264, Mjpeg, Mpeg4, None; the first
            // match wins.
            if (videoFormatString == Resources.MediaProfiles_VideoFormatToStringConverter_H264)
            {
                return VideoFormatDto.H264;
            }

            if (videoFormatString == Resources.MediaProfiles_VideoFormatToStringConverter_Mjpeg)
            {
                return VideoFormatDto.Mjpeg;
            }

            if (videoFormatString == Resources.MediaProfiles_VideoFormatToStringConverter_Mpeg4)
            {
                return VideoFormatDto.Mpeg4;
            }

            if (videoFormatString == Resources.MediaProfiles_VideoFormatToStringConverter_None)
            {
                return VideoFormatDto.None;
            }

            // Any other text, including the Unknown display name, maps to Unknown, so Unknown
            // survives a round trip.
            return VideoFormatDto.Unknown;
        }

        public static string ToString(VideoFormatDto videoFormat)
        {
            switch (videoFormat)
            {
                case VideoFormatDto.H264:
                    return Resources.MediaProfiles_VideoFormatToStringConverter_H264;

                case VideoFormatDto.Mjpeg:
                    return Resources.MediaProfiles_VideoFormatToStringConverter_Mjpeg;

                case VideoFormatDto.Mpeg4:
                    return Resources.MediaProfiles_VideoFormatToStringConverter_Mpeg4;

                case VideoFormatDto.None:
                    return Resources.MediaProfiles_VideoFormatToStringConverter_None;

                // Unknown and any value without its own case share the Unknown name, so converting
                // back cannot tell them apart.
                default:
                    return Resources.MediaProfiles_VideoFormatToStringConverter_Unknown;
            }
        }
    }
}
