using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Configuration.Server.UserPermission.Private
{
    /// <summary>
    /// Converts index to the boolean
    /// </summary>
    public class ListIndexToBoolConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null binding value, such as no index yet, means false.
            if (value == null)
            {
                return false;
            }

            // The cast throws for any boxed value that is not an int. For example, SelectedIndex
            // -1 gives false and 0 gives true.
            int i = (int)value;
            return i != -1;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        /// <exception cref="NotSupportedException">Thrown in all cases</exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings can use this converter.
            throw new NotSupportedException("The convert back method is not supported.");
        }
    }
}
