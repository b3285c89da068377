using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Client.Common.UI.Styles
{
    /// <summary>
    /// Converter that assumes all values it receives are Freezable and clones them.
    /// This is to prevent multiple Animation controllers trying to share the same animations
    /// that would result in a runtime error or exception and associated animation clock crash.
    /// Used in Button.Template in Control Specific Themes
    /// </summary>
    public class ToFreezableConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-Freezable values pass through unchanged. Freezables are cloned on every
            // conversion, so each binding target gets its own modifiable copy and never a shared
            // instance.
            return !(value is Freezable freezable) ? value : freezable.Clone();
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only, so bindings using this converter must not write back.
            throw new NotSupportedException();
        }
    }
}
