/*
 * Lets several radio buttons share one bound value. Each button passes its own value as the
 * converter parameter and is checked when the bound value equals that parameter. Checking a button
 * writes its parameter back to the source.
 */
namespace Admin.UI.Converters
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    public class RadioButtonToEnumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return Binding.DoNothing;
            }

            // For a boxed enum, Equals also compares the type, so the parameter must be an enum of
            // the same type, not its name as a string.
            return value.Equals(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || parameter == null)
            {
                return Binding.DoNothing;
            }

            // An unchecked button returns DoNothing, so only the newly checked button writes to
            // the source.
            return (bool)value ? parameter : Binding.DoNothing;
        }
    }
}
