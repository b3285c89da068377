/*
 * Shows the bound element only when every bound value is true, and collapses it otherwise.
 */
namespace Client.Configuration.Cameras.ImageConfiguration.UI
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Data;

    public class LogicalAndToVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // While any binding is unresolved, the target is left as it is.
            if (values == null || values.Length == 0 || values.Any(v => v == DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }

            if (values.Any(v => v == null))
            {
                return Visibility.Collapsed;
            }

            // Each value is cast to bool, so a non-bool value throws. For example, true, false,
            // true folds to false and gives Collapsed.
            return (bool)values.Aggregate((a, b) => ((bool)a) && ((bool)b)) ? Visibility.Visible : Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
