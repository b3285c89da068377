using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Client.Common.UI.Styles.Workspace
{
    /// <summary>
    /// Converter that will convert a <see cref="Freezable"/> to its cloned version.
    /// </summary>
    public class ToFreezableConverter : IValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value.If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Values that are not Freezable, including null, pass through unchanged.
            var valueAsFreezable = value as Freezable;
            if (valueAsFreezable == null)
            {
                return value;
            }

            // Each binding target gets its own clone, which is not frozen even if the source is,
            // so changes to one target do not reach the shared source or other targets.
            return valueAsFreezable.Clone();
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value.If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only; any TwoWay binding that uses this converter throws when it writes
            // back.
            throw new NotSupportedException();
        }
    }
}
