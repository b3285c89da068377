using Telvonex.UI.Mvvm.Validation;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// A certificate subject name (common name or one alternative name) must be given: not null, empty or only blanks.
    /// </summary>
    public class NotNullOrWhitespaceSubjectAlternativeNameValidationRule : IValidationRule
    {
        public NotNullOrWhitespaceSubjectAlternativeNameValidationRule(string errorMessage)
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
