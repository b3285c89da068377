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

            // Dots become commas before parsing, so the value is read with the current culture's
            // decimal separator.
            strValue = strValue.Replace(".", ",");

            if (!double.TryParse(strValue, out double tmpValue)
                || tmpValue > maximum
                || tmpValue < minimum)
            {
                return false;
            }

            // Accepts a remainder up to 0.1, so with step 0.5 the value 2.55 leaves 0.05 and
            // passes.
            return !((tmpValue % stepSize) > 0.1);
        }
    }
}
