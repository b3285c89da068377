using Telvonex.UI.Mvvm.Validation;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// Text must be given: not null, not empty and not only blanks.
    /// </summary>
    public class NotNullOrWhiteSpaceValidationRule : IValidationRule
    {
        public NotNullOrWhiteSpaceValidationRule(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }

        public bool Validate(object value)
        {
            return !string.IsNullOrWhiteSpace(value as string);
        }
    }
}
