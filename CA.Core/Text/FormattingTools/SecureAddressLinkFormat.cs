using System.Globalization;

namespace CA.Core.Text.FormattingTools
{
    /// <summary>The HTTPS forms of a link to a device's web page (a port of 0 or less means none given).</summary>
    public static class SecureAddressLinkFormat
    {
        /// <summary>The address of the device's web page over HTTPS.</summary>
        public static string LinkAddress(string address, int port)
        {
            return port <= 0
                ? string.Format(CultureInfo.InvariantCulture, "https://{0}/", address)
                : string.Format(CultureInfo.InvariantCulture, "https://{0}:{1}/", address, port);
        }

        /// <summary>The text shown for the link: the address, with the port when one is given and it is not the default.</summary>
        public static string LinkName(string address, int port)
        {
            return port <= 0 ? address : HyperlinkFormat.LinkName(address, port);
        }
    }
}
