/*
 * One-way WPF converter that turns ZipStreamStrength values into localized resource text.
 * ToLocalizedString is public and static, so code outside a binding can use the same mapping. Any
 * value that is not a ZipStreamStrength, null included, becomes an empty string, as does an enum
 * value with no matching case. ConvertBack throws NotSupportedException, so bindings using this
 * converter must not write back to the source.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Client.Properties;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Cameras.MediaProfiles.Private.UI
{
    /// <summary>
    /// Converts ZipStreamStrength enum values to localized strings.
    /// </summary>
    public class ZipStreamStrengthToLocalizedStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ZipStreamStrength? zipStreamStrength;
            // The pattern matches a boxed enum value; null or any other type falls through to the
            // empty string.
            if (value is ZipStreamStrength zipStream)
            {
                zipStreamStrength = zipStream;
            }
            else
            {
                return string.Empty;
            }

            return ToLocalizedString(zipStreamStrength.Value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back is not supported, so a two-way binding throws here once the target
            // value changes.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Converts a ZipStreamStrength enum value to its localized string representation.
        /// </summary>
        public static string ToLocalizedString(ZipStreamStrength zipStream)
        {
            switch (zipStream)
            {
                case ZipStreamStrength.Default:
                    return Resources.ZipStreamStrength_Default;
                case ZipStreamStrength.Off:
                    return Resources.ZipStreamStrength_Off;
                case ZipStreamStrength.Low:
                    return Resources.ZipStreamStrength_Low;
                case ZipStreamStrength.Medium:
                    return Resources.ZipStreamStrength_Medium;
                case ZipStreamStrength.High:
                    return Resources.ZipStreamStrength_High;
                case ZipStreamStrength.Higher:
                    return Resources.ZipStreamStrength_Higher;
                case ZipStreamStrength.Extreme:
                    return Resources.ZipStreamStrength_Extreme;
                // Any enum value without a case here shows as empty text rather than a resource
                // string.
                default:
                    return string.Empty;
            }
        }
    }
}
