using System.Globalization;

namespace CA.Core.Text.FormattingTools
{
    /// <summary>The address a link to a device's web page opens, per kind of device.</summary>
    public static class HyperlinkFormat
    {
        public static string VapixLinkAddress(string address, int port, bool isHttps)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}://{1}:{2}/", isHttps ? "https" : "http", address, port);
        }

        public static string OnvifLinkAddress(string address, int port)
        {
            return string.Format(CultureInfo.InvariantCulture, "http://{0}:{1}/", address, port);
        }

        public static string MediaUriDeviceLinkAddress(string address, int port)
        {
            return string.Format(CultureInfo.InvariantCulture, "http://{0}:{1}/", address, port);
        }

        /// <summary>The text shown for a link to a device: the address, with the port when it is not the protocol's default.</summary>
        public static string LinkName(string address, int port, bool isHttps)
        {
            return port == (isHttps ? 443 : 80)
                ? address
                : string.Format(CultureInfo.InvariantCulture, "{0}:{1}", address, port);
        }

        /// <summary>The address of a device's web page: protocol, host and port.</summary>
        public static string GetWebAddressFormat(string protocol, string host, int port)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}://{1}:{2}/", protocol, host, port);
        }

        /// <summary>The older plain-HTTP forms (the camera list of the older camera cache).</summary>
        public static string LinkAddress(string address, int port)
        {
            return string.Format(CultureInfo.InvariantCulture, "http://{0}:{1}/", address, port);
        }

        public static string LinkName(string address, int port)
        {
            return LinkName(address, port, false);
        }

        public static string GenericDeviceLinkAddress(string address)
        {
            return string.Format(CultureInfo.InvariantCulture, "http://{0}/", address);
        }
    }
}
