/*
 * Rule whose message is supplied by the caller. It fails only for null or a value whose text is
 * empty, so whitespace such as " " passes.
 */
using System.Windows.Controls;
using Telvonex.UI.Mvvm.Validation;

namespace Admin.UI.ValidationRules
{
    class NotEmptyStringValidation : IValidationRule
    {
        public NotEmptyStringValidation(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; private set; }

        public bool Validate(object value)
        {
            if (value == null)
            {
                return false;
            }

            return !string.IsNullOrEmpty(value.ToString());
        }
    }
}
