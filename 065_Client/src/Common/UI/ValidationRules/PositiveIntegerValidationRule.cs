using System.Globalization;
using System.Linq;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// Text must be a whole number from 1 up to int.MaxValue; a number of digits too big for an int gets the second message.
    /// </summary>
    public class PositiveIntegerValidationRule : IValidationRule
    {
        private readonly string positiveIntegerMessage;
        private readonly string smallerThanMaxMessage;

        public PositiveIntegerValidationRule(string positiveIntegerMessage, string smallerThanMaxMessage)
        {
            this.positiveIntegerMessage = positiveIntegerMessage;
            this.smallerThanMaxMessage = smallerThanMaxMessage;
            ErrorMessage = positiveIntegerMessage;
        }

        public string ErrorMessage { get; private set; }

        public bool Validate(object value)
        {
            var text = (value as string ?? value?.ToString())?.Trim();
            ErrorMessage = positiveIntegerMessage;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            if (!int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out var number))
            {
                if (text.All(char.IsDigit))
                {
                    ErrorMessage = smallerThanMaxMessage;
                }

                return false;
            }

            return number > 0;
        }
    }
}
