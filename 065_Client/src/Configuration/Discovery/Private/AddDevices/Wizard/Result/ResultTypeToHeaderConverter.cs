/*
 * Multi-binding converter that turns a result type and a count into a header string, with singular
 * and plural wording for NotAdded and NotConfigured.
 */
namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Result
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using Client.Properties;

    public class ResultTypeToHeaderConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Expects a ResultType first and an int count second. A null array or values of other
            // types give an empty string.
            if (!(values?[0] is ResultType) || !(values[1] is int))
            {
                return string.Empty;
            }

            var resultType = (ResultType)values[0];

            switch (resultType)
            {
                case ResultType.NotAdded:
                    // A count of 1 uses the singular text. Any other count, for example 4, formats
                    // the plural text with 4 in the current culture.
                    return (int)values[1] == 1
                               ? Resources.SetupWizard_NotAddedDeviceMessage
                               : string.Format(CultureInfo.CurrentCulture, Resources.SetupWizard_NotAddedDevicesMessage, values[1]);
                case ResultType.NotConfigured:
                    return (int)values[1] == 1
                               ? Resources.SetupWizard_NotConfiguredDeviceMessage
                               : string.Format(CultureInfo.CurrentCulture, Resources.SetupWizard_NotConfiguredDevicesMessage, values[1]);
                default:
                    return string.Empty;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // One-way only.
            throw new NotSupportedException();
        }
    }
}
