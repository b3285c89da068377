using System;

using Telvonex.Core.Logging;
using CA.Core.Net;

namespace Client.Configuration.Discovery.Private.AddDevices
{
    /// <summary>
    /// Provides logic for handling the address information obtained by user interface.
    /// </summary>
    internal static class AddressInformationParser
    {
        /// <summary>
        /// The o3c scheme is checked first, and every other address, including http and https,
        /// takes the generic path. UriFormatException never escapes this method.
        /// </summary>
        public static AddressInformation GetAddressInformation(string address)
        {
            if (TryParseO3CDeviceAddress(address, out AddressInformation addressInformation)) return addressInformation;

            addressInformation = GetAddressInformationInternal(address);
            return addressInformation;
        }

        /// <summary>
        /// Stream addresses skip o3c detection.
        /// </summary>
        public static AddressInformation GetStreamAddressInformation(string address)
        {
            return GetAddressInformationInternal(address); 
        }

        private static AddressInformation GetAddressInformationInternal(string address)
        {
            try
            {
                // 'Uri' class requires the address to contain a scheme element (Scheme://host:port).
                // The address can be without a scheme element, e.g. 192.168.1.123:8080
                if (address.Contains("://", StringComparison.Ordinal) == false) address = "scheme://" + address;

                var uriBuilder = new UriBuilder(address);

                // Host usually contains the username/password combination, hence we need to remove this from the original string
                string referenceUriBuilder = address;
                if (string.IsNullOrEmpty(uriBuilder.Uri.UserInfo) == false)
                {
                    referenceUriBuilder = address.Replace(uriBuilder.Uri.UserInfo + "@", string.Empty, StringComparison.Ordinal);
                }

                referenceUriBuilder = referenceUriBuilder.Replace($@":{uriBuilder.Port}", string.Empty, StringComparison.Ordinal);

                // If the scheme element was pushed by 'AddressInformationParser.GetAddressInformation(string address)', the scheme has to be removed again by string operations.
                referenceUriBuilder = referenceUriBuilder.Replace(@"scheme://", string.Empty, StringComparison.Ordinal);

                return new AddressInformation(referenceUriBuilder, uriBuilder.Port, uriBuilder.UserName, uriBuilder.Password);
            }
            catch (UriFormatException e)
            {
                // Exception should not be emitted further by this method. It could lead to unwanted behavior.
                Log.Info($"Could not create uri from string {address}: {e}");

                // Returning an instance of 'AddressInformation'. Using default value '-1' for the devices port.
                return new AddressInformation(address, -1, null, null);
            }
        }

        private static bool TryParseO3CDeviceAddress(string address, out AddressInformation addressInformation)
        {
            addressInformation = null;
            // Without the o3c scheme the generic parser handles the address.
            if (UriHelper.HasScheme(address, "o3c") == false) return false;

            UriBuilder uriBuilder;
            try
            {
                uriBuilder = new UriBuilder(address);
            }
            catch (UriFormatException e)
            {
                Log.Warn($"Could not build uri {e}");
                // A malformed o3c address also falls back to the generic parser.
                return false;
            }
            
            // Host usually contains the username/password combination, hence we need to remove this from the original string
            string referenceUriBuilder = address;
            if (string.IsNullOrEmpty(uriBuilder.Uri.UserInfo) == false)
            {
                referenceUriBuilder = address.Replace(uriBuilder.Uri.UserInfo + "@", string.Empty, StringComparison.Ordinal);
            }

            // The scheme element has to be removed by string operations.
            referenceUriBuilder = referenceUriBuilder.Replace(@"o3c" + Uri.SchemeDelimiter, string.Empty, StringComparison.Ordinal).Trim();

            // The port is always 80. The rest of the text after the scheme and credentials,
            // trimmed, stays in Address as location information.
            addressInformation = new AddressInformation(referenceUriBuilder, 80, uriBuilder.UserName, uriBuilder.Password, true);
            return true;
        }
    }
}
