/*
 * Converts a CameraConfigDO into a bool for one-way WPF bindings, from whether that camera
 * configuration is valid to add.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Client.Common.Cameras.Data;

namespace Client.Configuration.Cameras.CameraConfiguration
{
    /// <summary> Convertion from <see cref="CameraConfigDO"/> to <see cref="bool"/>. </summary>
    internal class CameraStatusToBoolConverter : IValueConverter
    {
        /// <inheritdoc/>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is CameraConfigDO cameraConfig))
            {
                // Any other value, null included, leaves the target unchanged instead of getting a
                // wrong type.
                return Binding.DoNothing;
            }

            return cameraConfig.IsValidToAdd();
        }

        /// <inheritdoc/>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Converting back is unsupported and throws.
            throw new NotSupportedException();
        }
    }
}
