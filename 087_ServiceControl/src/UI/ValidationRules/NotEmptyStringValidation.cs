/*
 * Rejects null and any value whose ToString is empty. Whitespace-only text passes, and the caller
 * supplies the error message.
 */
namespace ServiceControl.UI.ValidationRules
{
    using Telvonex.UI.Mvvm.Validation;

    internal class NotEmptyStringValidation : IValidationRule
    {
        public NotEmptyStringValidation(string errorMessage)
        {
            this.ErrorMessage = errorMessage;
        }

        public string ErrorMessage
        {
            get;
            private set;
        }
        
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
