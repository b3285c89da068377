using System.Globalization;
using Telvonex.UI.Mvvm.Validation;
using Client.Properties;

namespace Client.Common.UI.ValidationRules
{
    /// <summary>
    /// A server address typed as "host", "host:port" or "[IPv6]:port": a port, where given, must be a number from 1 to 65535.
    /// </summary>
    public class PortInAddressValidationRule : IValidationRule
    {
        private const int MinPort = 1;
        private const int MaxPort = 65535;

        public string ErrorMessage { get; private set; } = Resources.ValidationRuleMessage_NoPort;

        public bool Validate(object value)
        {
            var address = (value as string)?.Trim();
            if (string.IsNullOrEmpty(address))
            {
                return true;
            }

            var portText = GetPortText(address);
            if (portText == null)
            {
                return true;
            }

            if (!int.TryParse(portText, NumberStyles.None, CultureInfo.InvariantCulture, out var port))
            {
                ErrorMessage = Resources.ValidationRuleMessage_NoPort;
                return false;
            }

            if (port < MinPort || port > MaxPort)
            {
                ErrorMessage = string.Format(CultureInfo.CurrentCulture, Resources.ValidationRuleMessage_EnteredPortIsNotWithinTheRange, MinPort, MaxPort);
                return false;
            }

            return true;
        }

        private static string GetPortText(string address)
        {
            if (address.StartsWith("["))
            {
                var end = address.IndexOf("]:");
                return end < 0 ? null : address.Substring(end + 2);
            }

            // More than one colon without brackets: a bare IPv6 address, no port.
            var colon = address.IndexOf(':');
            if (colon < 0 || colon != address.LastIndexOf(':'))
            {
                return null;
            }

            return address.Substring(colon + 1);
        }
    }
}
