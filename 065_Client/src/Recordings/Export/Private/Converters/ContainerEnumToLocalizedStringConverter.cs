/*
 * One-way WPF converter that shows a container format as its fixed uppercase name; ConvertBack
 * always throws.
 */
using AcsCore.Export;
using System.Globalization;
using System.Windows.Data;

namespace Client.Recordings.Export.Private.Converters
{
    public class ContainerEnumToLocalizedStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is MediaContainerFormat mediaType)
            {
                // These names are literal strings, not resources. Unlisted format values and
                // non-format inputs both give an empty string.
                switch (mediaType)
                {
                    case MediaContainerFormat.ASF:
                        return "ASF";
                    case MediaContainerFormat.MP4:
                        return "MP4";
                    case MediaContainerFormat.MKV:
                        return "MKV";
                    default:
                        return "";
                }
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
