using System.Globalization;

namespace Client.LiveView.OnScreenControl.UI
{
    /// <summary>
    /// Checks a text value against a range and a step. Empty or null text always fails.
    /// </summary>
    public class RangeValidationRule : Telvonex.UI.Mvvm.Validation.IValidationRule
    {
        private readonly double maximum;
        private readonly double minimum;
        private readonly double stepSize;

        public RangeValidationRule(double max, double min, double step)
        {
            maximum = max;
            minimum = min;
            stepSize = step;
            ErrorMessage = string.Format(CultureInfo.InvariantCulture, "Enter a number between {0} and {1} with step size {2}", minimum, maximum, stepSize);
        }

        public string ErrorMessage { get; }

        public bool Validate(object value)
        {
            string str = value as string;
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }

            // Uses the same comma-to-dot replacement and invariant parse as RangeParameterViewModel
            // so both agree.
            str = str.Replace(",", ".");
            if (!double.TryParse(str, NumberStyles.Float, CultureInfo.InvariantCulture, out var val) || val > maximum || val < minimum)
            {
                return false;
            }

            // Passes when the value, counted from the minimum, is at most 0.1 from a step, the same
            // tolerance as the view model.
            return System.Math.Abs(System.Math.IEEERemainder(val - minimum, stepSize)) <= 0.1;
        }
    }
}
