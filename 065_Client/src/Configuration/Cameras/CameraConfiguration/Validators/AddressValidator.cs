/*
 * Accepts a camera address entered as text when it is either a valid host name or a string with an
 * http, https or rtsp scheme.
 */
using Telvonex.UI.Mvvm.Validation;

using CA.Core.Net;

using Client.Properties;

namespace Client.Configuration.Cameras.CameraConfiguration.Validators;

public class AddressValidator : IValidationRule
{
    private static readonly string[] SupportedSchemes =
    {
        "http",
        "https",
        "rtsp"
    };

    public string ErrorMessage => Resources.ValidationRuleMessage_EnterIPAddressOrHostName;

    public bool Validate(object value)
    {
        // Non-string values, including null, and the empty string fail without further checks.
        if (value is not string text)
        {
            return false;
        }

        return string.IsNullOrEmpty(text)
            ? false
            : Telvonex.Net.HostNameHelper.IsValidHostName(text, false) || UriHelper.HasScheme(text, SupportedSchemes);
    }
}
