using Telvonex.UI.Mvvm.Validation;
using Client.Properties;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// A user name of a device: a string that is not blank (blank allowed where the caller lets it be empty).
    /// </summary>
    public class UserNameValidator : IValidationRule
    {
        private readonly bool canBeEmpty;
        private readonly bool canBeNull;

        public UserNameValidator()
            : this(false)
        {
        }

        public UserNameValidator(bool canBeEmpty)
        {
            this.canBeEmpty = canBeEmpty;
        }

        /// <summary>
        /// canBeNull: no user name given at all (null) passes too.
        /// </summary>
        public UserNameValidator(bool canBeEmpty, bool canBeNull)
            : this(canBeEmpty)
        {
            this.canBeNull = canBeNull;
        }

        public string ErrorMessage => Resources.ValidationRuleMessage_EnterUserName;

        public bool Validate(object value)
        {
            var userName = value as string;
            if (value == null)
                return canBeNull;
            return userName != null && (canBeEmpty || !string.IsNullOrWhiteSpace(userName));
        }
    }
}
