using Telvonex.UI.Mvvm.Validation;
using Client.Properties;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// No text, or comma-separated entries that each pass the given rule.
    /// </summary>
    public class CommaSeparatedOrEmptyValidationRule : IValidationRule
    {
        private readonly IValidationRule entryRule;

        public CommaSeparatedOrEmptyValidationRule(IValidationRule entryRule)
        {
            this.entryRule = entryRule;
        }

        public string ErrorMessage => Resources.CommaSeparatedStringsOrEmptyValidationRule_ErrorMessage;

        public bool Validate(object value)
        {
            var text = value as string;
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }

            foreach (var entry in text.Split(','))
            {
                if (!entryRule.Validate(entry))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
