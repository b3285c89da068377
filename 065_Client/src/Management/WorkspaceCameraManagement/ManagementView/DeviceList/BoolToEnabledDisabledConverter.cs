/*
 * Turns a bool into the localized Enabled or Disabled text for WPF bindings and maps exactly those
 * two strings back to true or false.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Client.Properties;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList
{
    [ValueConversion(typeof(bool), typeof(String))]
    public class BoolToEnabledDisabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-bool input, including null, returns Binding.DoNothing so the binding leaves the
            // target unchanged.
            if (!(value is bool))
            {
                return Binding.DoNothing;
            }

            return (bool)value ? Resources.Enabled : Resources.Disabled;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var stringValue = value as string;
            if (stringValue == null)
            {
                return Binding.DoNothing;
            }

            // Matching is an exact, case-sensitive comparison with the current resource strings,
            // so text in another language or casing yields DoNothing.
            if (stringValue == Resources.Enabled)
            {
                return true;
            }
            if (stringValue == Resources.Disabled)
            {
                return false;
            }
            return Binding.DoNothing;
        }
    }
}
