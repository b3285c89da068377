using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

using Client.Common.UI.Controls.ManualButtons;

namespace Client.Common.UI.Controls.Overlay.Private
{
    /// <summary>
    ///  Converter that takes an IsMouseOver value and a <see cref="Client.Common.UI.Controls.ManualButtons.RecorderStatus"/>
    ///  and returns the visibility of the manual recorder button.
    /// </summary>
    internal class ManualRecorderButtonVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="values">The values produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value.If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects exactly two values: IsMouseOver first, then the recorder status. Missing
            // values hide the button. A shorter array would still throw on indexing.
            if (values == null || values[0] == null || values[1] == null)
            {
                return Visibility.Hidden;
            }
            else if (values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
            {
                return Visibility.Hidden;
            }

            Visibility visibility;
            var mediaViewIsMouseOver = (bool)values[0];
            // A value of another type, such as a string from a mismatched binding, makes these
            // unboxing casts throw.
            var recordStatus = (RecorderStatus)values[1];

            // Shown only while the pointer is over the media view and the recorder is not Offline.
            if (mediaViewIsMouseOver && recordStatus != RecorderStatus.Offline)
            {
                visibility = Visibility.Visible;
            }
            else
            {
                // Hidden rather than Collapsed, so the button keeps its layout space and nothing
                // shifts when it appears.
                visibility = Visibility.Hidden;
            }

            return visibility;
        }

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetTypes">The array of types to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// An array of values that have been converted from the target value back to the source values.
        /// </returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
