namespace Telvonex.Onvif
{
    using System;
    using System.Globalization;
    using System.Net;
    using Telvonex.Onvif.Common.ServiceCommunication;
    using Telvonex.Onvif.Security;
    using CA.Core.Text;

    /// <summary>
    /// Holds the information needed to call Onvif device methods (IPv4/IPv6, password, username).
    /// </summary>
    public class OnvifDevice
    {
        /// <summary>
        /// Initializes a new <see cref="OnvifDevice"/> instance.
        /// </summary>
        /// <param name="protocol">The used protocol.</param>
        /// <param name="address">The device IP address or host name to use for communication.</param>
        /// <param name="port">The TCP port to use for communication.</param>
        /// <param name="credential">
        /// The <see cref="NetworkCredential"/> for the device.
        /// </param>
        /// <param name="interfaceId">
        /// The ID of the interface the device is reachable from.
        /// </param>
        public OnvifDevice(
            OnvifProtocolMode protocol,
            string address,
            int port,
            NetworkCredential credential,
            string interfaceId = null)
        {
            // The credential is stored as given and is not part of Equals or GetHashCode, so two
            // devices differing only in login compare equal.
            this.Protocol = protocol;
            this.Address = address;
            this.Port = port;
            this.Credential = credential;
            this.InterfaceId = interfaceId;
        }

        /// <summary>
        /// Gets the used protocol.
        /// </summary>
        public OnvifProtocolMode Protocol { get; }

        /// <summary>
        /// Gets the connected device address ('ip' or 'host name').
        /// </summary>
        public string Address { get; }

        /// <summary>
        /// Gets the port number in use.
        /// </summary>
        public int Port { get; }

        /// <summary>
        /// Gets the user credential.
        /// </summary>
        public NetworkCredential Credential { get; }

        /// <summary>
        /// Gets the ID of the interface the device is reachable from.
        /// </summary>
        public string InterfaceId { get; }

        /// <summary>
        /// Gets the base URL for this device.
        /// </summary>
        public Uri BaseUrl
        {
            get
            {
                // Any protocol other than Https falls through to plain HTTP.
                if (this.Protocol.Equals(OnvifProtocolMode.Https))
                {
                    return new Uri(
                        string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}://{1}:{2}/",
                            Uri.UriSchemeHttps,
                            FormatHost(this.Address),
                            this.Port));
                }

                return new Uri(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "{0}://{1}:{2}/",
                        Uri.UriSchemeHttp,
                        FormatHost(this.Address),
                        this.Port));
            }
        }

        /// <summary>
        /// Encloses an IPv6 literal in square brackets for use as a URI host.
        /// </summary>
        private static string FormatHost(string address)
        {
            if (address != null && address.Contains(":") && !address.StartsWith("[", StringComparison.Ordinal))
            {
                return "[" + address + "]";
            }

            return address;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            // Unlike BaseUrl, this prints the Protocol enum name rather than the URI scheme, and
            // leaves out the interface.
            return Format.Text(
                "(ONVIF){0}://{1}:{2}",
                this.Protocol,
                this.Address,
                this.Port);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Protocol is not hashed, yet Equals compares it; devices that differ only in protocol
            // share a hash code but are not equal, which stays consistent with the hashing
            // contract.
            if(this.InterfaceId == null)
            {
                return HashCode.Combine(
                    this.Address,
                    this.Port);
            }
            else
            {
                return HashCode.Combine(
                    this.Address,
                    this.Port,
                    this.InterfaceId);
            }
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (!(obj is OnvifDevice other))
            {
                return false;
            }

            // Address comparison is ordinal and case-sensitive, so "Cam" and "cam" are different
            // devices even though host names are case-insensitive.
            return this.Protocol == other.Protocol &&
                this.Address == other.Address &&
                this.Port == other.Port &&
                this.InterfaceId == other.InterfaceId;
        }
    }
}
