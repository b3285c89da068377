/*
 * Picks the header text for a group of failed devices from two bound values: the result type and
 * the device count. A count of one selects the singular resource. Any other count, zero included,
 * is formatted into the plural resource; for example, NotAdded with 3 yields the plural not-added
 * message with 3.
 */
using Client.Configuration.Discovery.Private.AddDevices.Wizard.Result;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Client.Discovery.Private.AddDevices.Wizard.Result
{
    public class ResultTypeToHeaderConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns an empty string when values is null, the first value is not a ResultType, or
            // the second is not an int.
            if (!(values?[0] is ResultType) || !(values[1] is int))
            {
                return string.Empty;
            }

            var resultType = (ResultType)values[0];
            switch (resultType)
            {
                case ResultType.NotAdded:
                    return (int)values[1] == 1 ? Properties.Resources.SetupWizard_NotAddedDeviceMessage : string.Format(CultureInfo.CurrentCulture, Properties.Resources.SetupWizard_NotAddedDevicesMessage, values[1]);

                case ResultType.NotConfigured:
                    return (int)values[1] == 1 ? Properties.Resources.SetupWizard_NotConfiguredDeviceMessage : string.Format(CultureInfo.CurrentCulture, Properties.Resources.SetupWizard_NotConfiguredDevicesMessage, values[1]);

                // Result types other than NotAdded and NotConfigured have no header.
                default:
                    return string.Empty;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Conversion is one-way only.
            throw new NotSupportedException();
        }
    }
}
