namespace Telvonex.Onvif
{
    using CA.Core.Text;

    /// <summary>
    /// External representation of an IP address.
    /// </summary>
    public class OnvifIPAddress
    {
        /// <summary>
        /// Initialized a new <see cref="OnvifIPAddress"/> instance.
        /// </summary>
        /// <param name="isIPv6">Is it an IPv6 address or IPv4?</param>
        /// <param name="ipv4Address">The text representation of the IPv4 address.</param>
        /// <param name="ipv6Address">The text representation of the IPv6 address.</param>
        public OnvifIPAddress(bool isIPv6, string ipv4Address, string ipv6Address)
        {
            // Both address strings are stored as given regardless of IsIPv6; nothing here checks
            // that the flagged one is set or that the other is null.
            this.IsIPv6 = isIPv6;
            this.Ipv4Address = ipv4Address;
            this.Ipv6Address = ipv6Address;
        }

        /// <summary>
        /// Gets a value indicating if the IP address is an IPv6 address or not.
        /// </summary>
        public bool IsIPv6 { get; }

        /// <summary>
        /// Gets a string representation of the IPv4 address.
        /// </summary>
        public string Ipv4Address { get; }

        /// <summary>
        /// Gets a string representation of the IPv6 address.
        /// </summary>
        public string Ipv6Address { get; }

        /// <summary>
        ///  Returns a text, containing information about the properties of the current instance.
        /// </summary>
        /// <returns>
        /// A text containing information about the current instance.
        /// </returns>
        public string GetDetailedText()
        {
            // All three properties are listed, including the address that IsIPv6 marks as unused,
            // so the text shows exactly what the instance holds.
            return Format.NamedValues(
                new System.Collections.Generic.Dictionary<string, object>
                {
                    { "IsIPv6", this.IsIPv6 },
                    { "Ipv4Address", this.Ipv4Address },
                    { "Ipv6Address", this.Ipv6Address }
                });
        }
    }
}
