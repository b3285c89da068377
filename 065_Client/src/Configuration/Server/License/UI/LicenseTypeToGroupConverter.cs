using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using WindowsClientApi.Video.Licensing;

namespace Client.Configuration.Server.License.UI
{
    /// <summary>
    /// To convert a LicenseType to the group it belongs to
    /// </summary>
    internal class LicenseTypeToGroupConverter : IValueConverter
    {
        /// <summary>
        /// The method to convert a value
        /// </summary>
        /// <param name="value">The value to be converted</param>
        /// <param name="targetType">the type of the converted value</param>
        /// <param name="parameter">not used</param>
        /// <param name="culture">The culture</param>
        /// <returns>The converted value</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returning DoNothing for an unset or null value keeps the previous group instead of
            // putting the item in a null group.
            if (value == DependencyProperty.UnsetValue || value == null)
            {
                return Binding.DoNothing;
            }

            // Implicit comes back as its name string while Key and Site come back as enum values,
            // so group names differ in type and a caller comparing them must allow for that.
            if ((LicenseTypeDto)value == LicenseTypeDto.Implicit)
            {
                return LicenseTypeDto.Implicit.ToString();
            }

            if ((LicenseTypeDto)value == LicenseTypeDto.Key)
            {
                return LicenseTypeDto.Key;
            }

            if ((LicenseTypeDto)value == LicenseTypeDto.Site)
            {
                return LicenseTypeDto.Site;
            }

            // Any other license type leaves the target value unchanged.
            return Binding.DoNothing;
        }

        /// <summary>
        /// Logic for converting the license back
        /// </summary>
        /// <param name="value">The value to be converted back</param>
        /// <param name="targetType">The type of the target</param>
        /// <param name="parameter">not used</param>
        /// <param name="culture">type of culture</param>
        /// <returns>the converted values as an arrays</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
