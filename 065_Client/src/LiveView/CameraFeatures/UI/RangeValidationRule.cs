using Telvonex.UI.Mvvm.Validation;
using System.Globalization;

namespace Client.LiveView.CameraFeatures.UI
{
    /// <summary>
    /// Validates typed text as a number within [minimum, maximum] that also fits the step size; the
    /// message lists the bounds in invariant culture.
    /// </summary>
    public class RangeValidationRule : IValidationRule
    {
        private readonly double maximum;
        private readonly double minimum;
        private readonly double stepSize;

        public RangeValidationRule(double max, double min, double step)
        {
            this.maximum = max;
            this.minimum = min;
            stepSize = step;
            ErrorMessage = string.Format(
                CultureInfo.InvariantCulture,
                "Enter a number between {0} and {1} with step size {2}",
                minimum,
                maximum,
                stepSize);
        }

        public string ErrorMessage { get; }

        public bool Validate(object value)
        {
            var strValue = value as string;

            if (string.IsNullOrEmpty(strValue))
            {
                return false;
            }

            // Commas become dots before parsing, so the value is read with a dot as the
            // decimal separator.
            strValue = strValue.Replace(",", ".");

            if (!double.TryParse(strValue, NumberStyles.Float, CultureInfo.InvariantCulture, out double tmpValue)
                || tmpValue > maximum
                || tmpValue < minimum)
            {
                return false;
            }

            // Counted from the minimum, a value up to 0.1 from a step passes, so with minimum 0 and
            // step 0.5 the values 2.55 and 2.45 pass.
            var remainder = (tmpValue - minimum) % stepSize;
            return !(remainder > 0.1 && (stepSize - remainder) > 0.1);
        }
    }
}
