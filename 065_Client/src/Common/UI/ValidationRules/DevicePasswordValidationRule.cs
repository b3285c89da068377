using Telvonex.Net.Vapix.Credentials;
using Telvonex.UI.Mvvm.Validation;
using Client.Properties;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// A password a device accepts: 1 to MaxPasswordLength printable ASCII characters.
    /// </summary>
    public class DevicePasswordValidationRule : IValidationRule
    {
        public string ErrorMessage { get; set; } = Resources.ValidationRuleMessage_EnterDevicePassword;

        public int MaxPasswordLength { get; set; } = 64;

        public bool Validate(object value)
        {
            return value is string password && VapixCredentials.IsValidPassword(password, MaxPasswordLength);
        }
    }
}
