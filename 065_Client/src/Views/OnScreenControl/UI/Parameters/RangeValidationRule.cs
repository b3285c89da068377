/*
 * Checks that a value is text naming a number within inclusive bounds and close to a whole number
 * of steps above the minimum. Validate checks type, emptiness, invariant-culture parsing, bounds
 * and then step spacing, and returns false at the first failure. The error message lists minimum,
 * maximum and step.
 */
using System.Globalization;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Views.OnScreenControl.UI.Parameters
{
    public class RangeValidationRule : IValidationRule
    {
        private readonly double maximum;
        private readonly double minimum;
        private readonly double stepSize;

        public RangeValidationRule(double max, double min, double step)
        {
            this.maximum = max;
            this.minimum = min;
            this.stepSize = step;
            ErrorMessage = string.Format(CultureInfo.InvariantCulture, "Enter a number between {0} and {1} with step size {2}", this.minimum, this.maximum, this.stepSize);
        }

        public string ErrorMessage { get; }

        public bool Validate(object value)
        {
            // Values that are not strings, including null, fail.
            if (!(value is string numberString))
            {
                return false;
            }

            if (string.IsNullOrEmpty(numberString))
            {
                return false;
            }

            // NumberStyles.Number accepts signs, surrounding spaces, a decimal point and thousands
            // separators but no exponent, so "1e3" fails.
            if (!double.TryParse(
                    numberString,
                    NumberStyles.Number,
                    CultureInfo.InvariantCulture,
                    out var number))
            {
                return false;
            }

            if (number > maximum || number < minimum)
            {
                return false;
            }

            // Counted from the minimum, a value up to 0.1 from a step passes: with minimum 0 and
            // step 2, 8 passes and 7 fails.
            if (System.Math.Abs(System.Math.IEEERemainder(number - minimum, stepSize)) > 0.1)
            {
                return false;
            }

            return true;
        }
    }
}
