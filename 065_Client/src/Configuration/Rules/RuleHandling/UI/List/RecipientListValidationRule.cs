/*
 * A WPF validation rule that passes only when the bound value is an ObservableCollection of
 * RecipientDO with at least one entry. Otherwise it fails with Message.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Controls;
using Client.Configuration.Rules.RuleHandling.Data.Actions;

namespace Client.Configuration.Rules.RuleHandling.UI.List
{
    class RecipientListValidationRule : ValidationRule
    {
        public string Message { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            ObservableCollection<RecipientDO> recipientList = value as ObservableCollection<RecipientDO>;
            // A null value, or any other collection type, fails in the same way as an empty list.
            if (recipientList == null)
            {
                // string.Format gets no arguments here, so Message must not be null and must not
                // contain placeholders such as {0}, or Format throws.
                return new ValidationResult(false, string.Format(cultureInfo, Message));
            }

            if (recipientList.Count <= 0)
            {
                return new ValidationResult(false, string.Format(cultureInfo, Message));
            }

            return ValidationResult.ValidResult;
        }
    }
}
