/*
 * WPF converter that shows an element only when the bound CollectDataSupport value equals the one
 * passed as the converter parameter. The match is exact, so a combined flag value does not match
 * one of its parts, and any other input collapses the element.
 */
namespace Client.Management.CollectData.Private.UI
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;

    public class CollectDataSupportToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo? culture)
        {
            if (value is CollectDataSupport collectDataSupport)
            {
                if (parameter is CollectDataSupport collectDataSupportParameter)
                {
                    return collectDataSupport == collectDataSupportParameter ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo? culture)
        {
            // The converter supports only one-way bindings.
            throw new NotSupportedException();
        }
    }
}
