using Telvonex.UI.Mvvm.Validation;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// A value must be given: not null, and not empty when it is text.
    /// </summary>
    public class NotNullValidator : IValidationRule
    {
        public NotNullValidator(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }

        public bool Validate(object value)
        {
            return value is string text ? !string.IsNullOrEmpty(text) : value != null;
        }
    }
}
