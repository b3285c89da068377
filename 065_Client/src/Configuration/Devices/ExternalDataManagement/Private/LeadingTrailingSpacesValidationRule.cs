using Telvonex.UI.Mvvm.Validation;

namespace Client.Configuration.Devices.ExternalDataManagement.Private
{
    /// <summary>
    /// Text must not start or end with blanks (no text counts as valid).
    /// </summary>
    public class LeadingTrailingSpacesValidationRule : IValidationRule
    {
        public LeadingTrailingSpacesValidationRule(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }

        public bool Validate(object value)
        {
            return !(value is string text) || text.Trim() == text;
        }
    }
}
