/*
 * Accepts text that parses as an invariant-culture number, lies within the inclusive
 * minimum–maximum range, and sits on a step counted from the minimum, within 0.1.
 */
using System.Globalization;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Views.OnScreenControl.UI
{
    public class RangeValidationRule : IValidationRule
    {
        private readonly double maximum;
        private readonly double minimum;
        private readonly double stepSize;

        /// <summary>
        /// The arguments come in the order maximum, minimum, step.
        /// </summary>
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
            // Non-string or unparsable input fails. With minimum 2 and step 5, 17 passes (17−2 is
            // 15), and 16 fails because IEEERemainder(14, 5) is −1.
            if (!double.TryParse(value as string, NumberStyles.Number, CultureInfo.InvariantCulture, out var doubleValue) ||
                doubleValue > maximum || doubleValue < minimum)
                return false;

            // Counted from the minimum, a value up to 0.1 from a step is accepted; for example
            // 10.05 and 9.95 with minimum 0 and step 5 pass.
            return System.Math.Abs(System.Math.IEEERemainder(doubleValue - minimum, stepSize)) <= 0.1;
        }
    }
}
