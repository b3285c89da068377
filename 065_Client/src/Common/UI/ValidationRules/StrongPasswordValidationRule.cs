using System;
using System.Linq;
using Telvonex.Core;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// A validation rule that checks that the password has at least 12 characters and contains
    /// upper case and lower case letters, digits and special characters.
    /// </summary>
    public class StrongPasswordValidationRule : IValidationRule
    {
        public StrongPasswordValidationRule(String errorMessage)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNullOrWhiteSpace(errorMessage);

            this.ErrorMessage = errorMessage;
        }

        public String ErrorMessage { get; private set; }

        /// <summary>
        /// Returns false for null, for whitespace-only text, for fewer than 12 characters, or when
        /// any character class is missing. For example, "Abcdefghij1!" passes.
        /// </summary>
        public bool Validate(Object value)
        {
            var text = value as String;
            if (String.IsNullOrWhiteSpace(text))
            {
                return false;
            }

            if (text.Length < 12)
            {
                return false;
            }

            var containsLowerCase = text.Any(char.IsLower);
            var containsUpperCase = text.Any(char.IsUpper);
            var containsDigits = text.Any(char.IsDigit);
            // Any character that is neither a letter nor a digit counts as special, including
            // spaces and punctuation.
            var containsSpecialChar = text.Any(ch => !char.IsLetterOrDigit(ch));

            return containsLowerCase && containsUpperCase && containsDigits && containsSpecialChar;
        }
    }
}
