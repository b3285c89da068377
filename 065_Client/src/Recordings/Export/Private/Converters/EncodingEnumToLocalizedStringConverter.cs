using System.Globalization;
using System.Windows.Data;

using Client.Properties;

using AcsCore.Transcoding;

namespace Client.Recordings.Export.Private.Converters
{
    /// <summary>
    /// One-way WPF converter that turns a video encoding format into localized resource text.
    /// </summary>
    public class EncodingEnumToLocalizedStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is TranscodingVideoEncodingFormat encoding)
            {
                switch (encoding)
                {
                    case TranscodingVideoEncodingFormat.Auto:
                        return Resources.Automatic;
                    case TranscodingVideoEncodingFormat.H264:
                        return Resources.EncodingEnumToLocalizedStringConverter_H264;
                    case TranscodingVideoEncodingFormat.MJPEG:
                        return Resources.EncodingEnumToLocalizedStringConverter_Mjpeg;
                    // Unlisted enum values show the Automatic label, while input that is not an
                    // encoding format gives an empty string.
                    default:
                        return Resources.Automatic;
                }
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the display direction is supported.
            throw new NotSupportedException();
        }
    }
}
