using System;
using System.Globalization;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// Text that parses as a date and/or time in the current culture. Empty text passes only with isEmptyStringAllowed.
    /// </summary>
    public class DateTimeValidation : IValidationRule
    {
        private readonly bool isEmptyStringAllowed;

        public DateTimeValidation(string errorMessage, bool isEmptyStringAllowed)
        {
            ErrorMessage = errorMessage;
            this.isEmptyStringAllowed = isEmptyStringAllowed;
        }

        public string ErrorMessage { get; }

        public bool Validate(object value)
        {
            var text = value as string;
            if (string.IsNullOrEmpty(text))
            {
                return isEmptyStringAllowed;
            }

            return DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out _);
        }
    }
}
