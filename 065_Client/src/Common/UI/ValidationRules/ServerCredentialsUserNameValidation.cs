using Telvonex.UI.Mvvm.Validation;
using Client.Properties;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// The user name of a server log-on, "user", "DOMAIN\user" or "user@domain": given, and with a domain form, both parts given.
    /// </summary>
    public class ServerCredentialsUserNameValidation : IValidationRule
    {
        public string ErrorMessage => Resources.ValidationRuleMessage_EnterUserName;

        public bool Validate(object value)
        {
            var userName = value as string;
            if (string.IsNullOrWhiteSpace(userName))
            {
                return false;
            }

            var separator = userName.IndexOf('\\');
            if (separator < 0)
            {
                separator = userName.IndexOf('@');
            }

            return separator < 0 || (separator > 0 && separator < userName.Length - 1);
        }
    }
}
