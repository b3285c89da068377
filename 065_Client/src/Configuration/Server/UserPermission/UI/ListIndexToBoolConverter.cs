namespace Client.Configuration.Server.UserPermission.UI
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    /// <summary>
    /// Converter for converting list selected index to boolean.
    /// Meant for use with the SelectedIndex binding for a ListBox.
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
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null reads as no selection.
            if (value == null)
            {
                return false;
            }

            // Any non-int value throws InvalidCastException. Only the ListBox SelectedIndex
            // binding is expected here.
            var selectedIndex = (int)value;

            // WPF uses -1 for no selection. For example, 0 gives true and -1 gives false.
            return selectedIndex != -1;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only. A TwoWay binding that writes back through this converter throws.
            throw new NotSupportedException("The convert back method is not supported.");
        }
    }
}
