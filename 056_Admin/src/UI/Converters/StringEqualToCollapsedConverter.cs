/*
 * Value converter that can be used inline as a markup extension. It hides an element when the
 * bound string equals the converter parameter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Admin.UI.Converters;

internal class StringEqualToCollapsedConverter : MarkupExtension, IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A non-string value or parameter also collapses. The comparison is ordinal, so "Abc"
        // against "abc" gives Visible.
        return value is not string str || parameter is not string parameterString
            ? Visibility.Collapsed
            : string.Equals(str, parameterString, StringComparison.Ordinal) 
                ? Visibility.Collapsed
                : Visibility.Visible;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }

    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        // Returning itself lets XAML use the converter inline with no resource entry.
        return this;
    }
}
