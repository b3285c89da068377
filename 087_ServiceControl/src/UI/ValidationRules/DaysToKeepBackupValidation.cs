/*
 * Accepts a backup retention value only when its string form parses as an integer from 1 to 30
 * inclusive. Null, non-integer text and numbers outside that range all fail with a single fixed
 * resource message.
 */
namespace ServiceControl.UI.ValidationRules
{
    using Telvonex.UI.Mvvm.Validation;

    internal class DaysToKeepBackupValidation : IValidationRule
    {
        private const int MaxValue = 30;
        private const int MinValue = 1;

        public string ErrorMessage
        {
            get
            {
                return Properties.Resources.Validation_DaysToKeepBackup;
            }
        }
        
        public bool Validate(object value)
        {
            if (value == null)
            {
                return false;
            }

            int daysToKeepBackup;
            // Parsing ToString lets both the number 7 and the text "7" pass, while "7.5" or "abc"
            // fail.
            if (!int.TryParse(value.ToString(), out daysToKeepBackup))
            {
                return false;
            }

            return daysToKeepBackup >= MinValue && daysToKeepBackup <= MaxValue;
        }
    }
}
