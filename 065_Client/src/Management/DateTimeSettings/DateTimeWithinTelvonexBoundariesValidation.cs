namespace Client.Management.DateTimeSettings
{
    using System;
    using System.Globalization;

    using Telvonex.UI.Mvvm.Validation;

    using Client.Properties;

    /// <summary>
    ///     A validation class for input time in the manage device's date and time text box.
    /// </summary>
    public class DateTimeWithinTelvonexBoundariesValidation : IValidationRule
    {
        /// <summary>
        /// Both bounds are inclusive. Comparison uses ticks only, so the DateTimeKind of the parsed
        /// value is not considered.
        /// </summary>
        private static readonly DateTime TelvonexDeviceMinDate = new DateTime(1970, 1, 1);
        private static readonly DateTime TelvonexDeviceMaxDate = new DateTime(2031, 12, 31, 23, 59, 59);

        /// <summary>
        ///     Validation result in a string that is the server time is out of the Telvonex device time boundary's value.
        /// </summary>
        public string ErrorMessage => Resources.CameraManagement_DateTime_NotWithinDateTimeOfTelvonexDevice;

        /// <summary>
        ///     Check the error by validation rule.
        /// </summary>
        /// <param name="value">The input value in string.</param>
        /// <returns>True if the validation passes; false otherwise.</returns>
        public bool Validate(object value)
        {
            // A null value, a non-string value or an empty string fails before parsing.
            // Whitespace-only text reaches TryParse, which rejects it.
            if (value is not string timeValue || string.IsNullOrEmpty(timeValue))
            {
                return false;
            }

            // Parsing uses the current culture, so the same text can mean different dates on
            // machines with different regional settings.
            bool result = DateTime.TryParse(
                timeValue,
                CultureInfo.CurrentCulture,
                DateTimeStyles.None,
                out var time);

            return result && IsDateTimeWithinTelvonexDeviceBoundaries(time);
        }

        private static bool IsDateTimeWithinTelvonexDeviceBoundaries(DateTime time)
        {
            // For example, 2031-12-31 23:59:59 passes, but 23:59:59.5 on that day and 2032-01-01
            // 00:00:00 both fail.
            return time >= TelvonexDeviceMinDate && time <= TelvonexDeviceMaxDate;
        }
    }
}
