/*
 * Accepts the number of days of backups to keep as a whole number from 1 to 30 inclusive, parsed
 * from the value's text. So 0, 31, "abc" and null all fail.
 */
using System.Windows.Controls;
using Telvonex.UI.Mvvm.Validation;

namespace Admin.UI.ValidationRules
{
    class DaysToKeepBackupValidation : IValidationRule
    {
        private const int MaxValue = 30;
        private const int MinValue = 1;

        public string ErrorMessage => Properties.Resources.Validation_DaysToKeepBackup;

        public bool Validate(object value)
        {
            if (value == null)
            {
                return false;
            }

            if (!int.TryParse(value.ToString(), out int result))
            {
                return false;
            }

            return result >= MinValue && result <= MaxValue;
        }
    }
}
