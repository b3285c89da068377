using System.Collections.Generic;
using System.Linq;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Configuration.Discovery.Private.AddDevices
{
    /// <summary>
    /// Comma-separated addresses: each one must pass every given rule. The message is that of the first rule an
    /// address fails (or the given message when that rule has none).
    /// </summary>
    public class MultipleUriValidationRule : IValidationRule
    {
        private readonly IReadOnlyList<IValidationRule> rules;
        private readonly string defaultErrorMessage;

        public MultipleUriValidationRule(IEnumerable<IValidationRule> rules, string errorMessage)
        {
            this.rules = rules.ToList();
            defaultErrorMessage = errorMessage;
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; private set; }

        public bool Validate(object value)
        {
            foreach (string address in (value as string ?? string.Empty).Split(',').Select(address => address.Trim()))
            {
                IValidationRule failed = rules.FirstOrDefault(rule => !rule.Validate(address));
                if (failed != null)
                {
                    ErrorMessage = string.IsNullOrEmpty(failed.ErrorMessage) ? defaultErrorMessage : failed.ErrorMessage;
                    return false;
                }
            }

            ErrorMessage = defaultErrorMessage;
            return true;
        }
    }
}
