using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Common.UI.Wizard
{
    /// <summary>
    /// Binds a wizard page's choice (an enum property) to the radio button of one of its values: checked when the
    /// property holds the value named by the converter parameter; checking the button sets the property to it.
    /// </summary>
    public class WizardChoiceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && string.Equals(value.ToString(), parameter as string, StringComparison.Ordinal);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is true && parameter is string name ? Enum.Parse(targetType, name) : Binding.DoNothing;
        }
    }
}
