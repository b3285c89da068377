using Telvonex.UI.Mvvm.Validation;
using Client.Properties;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// Text must be given: not null and not empty (blanks count as text).
    /// </summary>
    public class NotEmptyOrNullStringValidationRule : IValidationRule
    {
        public NotEmptyOrNullStringValidationRule()
            : this(Resources.ValidationRuleMessage_MustNotBeEmpty)
        {
        }

        public NotEmptyOrNullStringValidationRule(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; set; }

        public bool Validate(object value)
        {
            return !string.IsNullOrEmpty(value as string);
        }
    }
}
