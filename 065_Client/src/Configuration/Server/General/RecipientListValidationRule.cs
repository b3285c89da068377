/*
 * Checks that a bound value is a non-empty sequence of RecipientModel items, both for WPF binding
 * validation and through the IValidationRule interface.
 */
using Telvonex.UI.Mvvm.Validation;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Properties;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;

namespace Client.Configuration.Server.General
{
    class RecipientListValidationRule : ValidationRule, IValidationRule
    {
        public string ErrorMessage => Resources.ValidationRuleMessage_EnterAtLeastOneValidEmailAddress;

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            if (Validate(value))
            {
                return ValidationResult.ValidResult;
            }
            // WPF shows this message on the bound element when the check below fails.
            return new ValidationResult(false, string.Format(cultureInfo, ErrorMessage));
        }

        public bool Validate(object? value)
        {
            // Null or any other type fails; a sequence with one recipient passes, because only
            // Any() is tested and no entry is inspected.
            if (value is not IEnumerable<RecipientModel> recipients)
            {
                return false;
            }

            return recipients.Any();
        }
    }
}
