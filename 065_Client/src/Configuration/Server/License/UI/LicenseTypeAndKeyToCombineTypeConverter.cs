namespace Client.Configuration.Server.License.UI
{
    using System;
    using System.Windows.Data;
    using Telvonex.Core.Logging;
    using WindowsClientApi.Video.Licensing;

    /// <summary>
    /// class to convert and combine the the license type and key to string
    /// </summary>
    public class LicenseTypeAndKeyToCombineTypeConverter : IMultiValueConverter
    {
        /// <summary>
        /// The method to convert two values into one values
        /// </summary>
        /// <param name="values">The values to be converted</param>
        /// <param name="targetType">the type of the combined value</param>
        /// <param name="parameter">not use</param>
        /// <param name="culture">The culture</param>
        /// <returns>The converted value</returns>
        public object Convert(
            object[] values,
            Type targetType,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Only a binding with exactly two sources is handled; any other count leaves the
            // target value untouched instead of throwing.
            if (values.Length != 2)
            {
                return Binding.DoNothing;
            }

            // Both values must be present even though only the first is read, so a missing key
            // hides the type text.
            if (values[0] == null || values[1] == null)
            {
                return null;
            }

            // The first value must be a LicenseTypeDto; any other non-null object makes this cast
            // throw.
            var type = (LicenseTypeDto)values[0];
            return LicenseExtensionMethod.GetLicenseType(type);
        }

        /// <summary>
        /// Logic for converting the status back
        /// </summary>
        /// <param name="value">The value to be converted back</param>
        /// <param name="targetTypes">The type of the target</param>
        /// <param name="parameter">not used</param>
        /// <param name="culture">type of culture</param>
        /// <returns>the converted values as an arrays</returns>
        public object[] ConvertBack(
            object value,
            Type[] targetTypes,
            object parameter,
            System.Globalization.CultureInfo culture)
        {
            // The binding is meant to be one way; a two-way binding would throw here.
            throw new NotImplementedException();
        }
    }
}
