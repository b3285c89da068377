using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ServiceControl.UI.Converters
{
    /// <summary>
    /// Converts a Boolean to a Visibility type, showing the element when the value is false.
    /// </summary>
    public class InvertedBoolToVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Converts a Boolean value into its inverted <see cref="Visibility"/> equivalent.
        /// </summary>
        /// <param name="value">The Boolean value to convert.</param>
        /// <param name="targetType">The <see cref="Type"/> being targeted by this conversion.</param>
        /// <param name="parameter">The parameter supplied to this conversion.</param>
        /// <param name="culture">The <see cref="CultureInfo"/> being used by this conversion.</param>
        /// <returns>The Boolean value converted to a <see cref="Visibility"/> type</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null binding value leaves the target property unchanged instead of forcing a
            // visibility.
            if (value == null)
            {
                return Binding.DoNothing;
            }
            // An unset value occurs while the binding is not yet resolved, so the target is left
            // as it is.
            if (value == DependencyProperty.UnsetValue)
            {
                return Binding.DoNothing;
            }

            // Hidden is the default for true, so the element keeps its layout space unless
            // "collapsed" is requested.
            Visibility visibilityType = Visibility.Hidden;

            if (parameter != null)
            {
                // A non-null parameter that is not a string is not understood, so the target is
                // left unchanged.
                string visibilityParam = parameter as string;

                if (visibilityParam == null)
                {
                    return Binding.DoNothing;
                }

                // The match is case-insensitive, so "Collapsed" and "COLLAPSED" both collapse the
                // element.
                if (string.Compare(visibilityParam, "collapsed", true, culture) == 0)
                {
                    visibilityType = Visibility.Collapsed;
                }
            }

            // A non-null value is expected to be a Boolean; false always gives Visible, and true
            // gives Hidden or Collapsed.
            return (bool)value ? visibilityType : Visibility.Visible;
        }

        /// <summary>
        /// Converts a <see cref="Visibility"/> value back into its Boolean equivalent.
        /// </summary>
        /// <param name="value">The <see cref="Visibility" /> value to convert back.</param>
        /// <param name="targetType">The <see cref="Type"/> being targeted by this conversion.</param>
        /// <param name="parameter">The parameter supplied to this conversion.</param>
        /// <param name="culture">The <see cref="CultureInfo"/> being used by this conversion.</param>
        /// <returns>The <see cref="Visibility"/> value converted back into a Boolean value.</returns>
        /// <exception cref="T:System.NotSupportedException">This converter only supports values going <strong>to</strong> a <see cref="Visibility"/>.</exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
