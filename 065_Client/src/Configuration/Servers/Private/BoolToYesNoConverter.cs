/*
 * Converts between a bool and the localized Yes or No strings for WPF bindings, in both
 * directions.
 */
namespace Client.Configuration.Servers.Private
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    using Client.Properties;

    [ValueConversion(typeof(bool), typeof(string))]
    public class BoolToYesNoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any input that is not a bool, including null, returns Binding.DoNothing, so the
            // binding leaves the target's current value in place.
            return !(value is bool) ? Binding.DoNothing : ((bool)value ? Resources.Yes : Resources.No);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var strValue = value as string;
            // Only an exact, case-sensitive match with the Yes or No resource text converts back;
            // null or any other string leaves the source untouched.
            return strValue == null ? Binding.DoNothing :
                (strValue == Resources.Yes) ? true :
                (strValue == Resources.No) ? false : Binding.DoNothing as object;
        }
    }
}
