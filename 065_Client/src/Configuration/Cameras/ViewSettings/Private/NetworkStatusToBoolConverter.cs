using System;
using System.Globalization;
using System.Windows.Data;
using Telvonex.Core.Contracts;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Cameras.ViewSettings.Private
{
    /// <summary>
    /// Converter from NetworkStatus to boolean
    /// </summary>
    public class NetworkStatusToBoolConverter : IValueConverter
    {
        #region Implementation of IValueConverter

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value produced by the binding source.</param><param name="targetType">The type of the binding target property.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returning DoNothing for null leaves the target's current value instead of pushing
            // false.
            if (value == null)
            {
                return Binding.DoNothing;
            }

            // Only NetworkStatus is expected; the unboxing cast below throws InvalidCastException
            // for any other type.
            Asserter.Requires(value is NetworkStatus);

            // True only for Unknown; every other status gives false.
            return (NetworkStatus)value == NetworkStatus.Unknown;
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        /// <param name="value">The value that is produced by the binding target.</param><param name="targetType">The type to convert to.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The converter is one-way only.
            throw new NotSupportedException();
        }
        #endregion
    }
}
