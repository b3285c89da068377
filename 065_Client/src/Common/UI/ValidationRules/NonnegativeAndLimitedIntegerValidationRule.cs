/*
 * Accepts a value only when its string form parses as an int from zero up to maxAllowed inclusive.
 */
using System.Windows.Controls;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Common.UI.ValidationRules
{
    public class NonnegativeAndLimitedIntegerValidationRule : IValidationRule
    {
        private readonly int maxAllowed;

        public NonnegativeAndLimitedIntegerValidationRule(string errorMessage, int maxAllowed)
        {
            ErrorMessage = errorMessage;
            this.maxAllowed = maxAllowed;
        }

        public string ErrorMessage { get; private set; }

        /// <summary>
        /// Answers false rather than throwing on null or unparsable input, for example with
        /// maxAllowed 10, "7" passes while "-1", "11" and "7.5" fail.
        /// </summary>
        public bool Validate(object value)
        {
            if (value == null)
            {
                return false;
            }

            var stringValue = value.ToString();
            int val;
            // Text beyond the int range fails TryParse, so an overflowing number returns false
            // here.
            if (!int.TryParse(stringValue, out val))
            {
                return false;
            }

            if (val < 0)
            {
                return false;
            }

            if (val > int.MaxValue)
            {
                return false;
            }

            if (val > maxAllowed)
            {
                return false;
            }

            return true;
        }
    }
}
