/*
 * Models an SDP connection line restricted to the Internet network type and IPv4. The parsing
 * constructor and the AddressType and ConnectionAddress setters apply the same checks, so an
 * instance never holds IP6 or an address that fails the dotted-quad pattern. ToString rebuilds the
 * "c=" line from the three fields.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace MediaServer.Sdp
{
    public class SdpConnectionData : ICloneable
    {
        private NetworkType networkType;
        private AddressType addressType;
        /// <summary>
        /// Address used until a parse or the setter replaces it.
        /// </summary>
        private string connectionAddress = "0.0.0.0";

        public SdpConnectionData()
        {
        }

        public SdpConnectionData(string sdpConnectionInformationData)
        {
            if (sdpConnectionInformationData == null)
            {
                throw new ArgumentNullException("sdpConnectionInformationData");
            }

            // The pattern is unanchored, so a leading "c=" is skipped, and the Address group takes
            // everything after the address type up to the end of the input.
            const string format = @"(?<NetworkType>IN) (?<AddressType>(IP4)|(IP6)) (?<Address>.*)";
            Match parsedConnectionData = Regex.Match(sdpConnectionInformationData, format);

            if (!parsedConnectionData.Success)
            {
                throw new FormatException("sdpConnectionInformationData not correct");
            }

            // IP6 passes the pattern but is refused here, which matches the AddressType setter.
            if (parsedConnectionData.Groups["AddressType"].Value == "IP6")
            {
                throw new NotSupportedException("IP6 addressess not supported");
            }

            if (!Regex.Match(parsedConnectionData.Groups["Address"].Value, @"\d{1,3}.\d{1,3}.\d{1,3}.\d{1,3}").Success)
            {
                throw new FormatException("Address in wrong format");
            }

            networkType = SdpStringBuilder.ToNetworkType(parsedConnectionData.Groups["NetworkType"].Value);
            addressType = SdpStringBuilder.ToAddressType(parsedConnectionData.Groups["AddressType"].Value);
            connectionAddress = parsedConnectionData.Groups["Address"].Value;
        }

        public NetworkType NetworkType
        {
            get { return networkType; }
            set { networkType = value; }
        }

        public AddressType AddressType
        {
            get { return addressType; }
            set
            {
                if (value == AddressType.IP6)
                {
                    throw new NotSupportedException("IP6 addressess not supported");
                }

                addressType = value;
            }
        }

        public string ConnectionAddress
        {
            get { return connectionAddress; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                if (!Regex.Match(value, @"\d{1,3}.\d{1,3}.\d{1,3}.\d{1,3}").Success)
                {
                    throw new FormatException("Address in wrong format");
                }

                connectionAddress = value;
            }
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "c={0} {1} {2}", networkType.AsString(), addressType.AsString(), connectionAddress);
        }

        /// <summary>
        /// Copies through the setters, so the address is validated again and an IP6 type cannot
        /// reach the clone.
        /// </summary>
        public object Clone()
        {
            return new SdpConnectionData
            {
                NetworkType = this.NetworkType,
                AddressType = this.AddressType,
                ConnectionAddress = ConnectionAddress
            };
        }
    }
}
