/*
 * Checks that entered text is a whole port number from 1 to 65535, inclusive.
 */
using Telvonex.UI.Mvvm.Validation;

using Client.Properties;

namespace Client.Configuration.Cameras.CameraConfiguration.Validators;

public class PortValidator : IValidationRule
{
    private const int MinValue = 1;
    private const int MaxValue = 0xFFFF;

    public string ErrorMessage => Resources.ValidationRuleMessage_EnterPort;

    public bool Validate(object value)
    {
        if (value is not string text)
        {
            return false;
        }

        if (string.IsNullOrEmpty(text))
        {
            return false;
        }

        // int.TryParse with default styles allows surrounding whitespace and a sign, so " 80 "
        // passes, while "0", "65536" and "8.0" fail.
        if (!int.TryParse(text, out int port))
        {
            return false;
        }

        if (port < MinValue || port > MaxValue)
        {
            return false;
        }

        return true;
    }
}
