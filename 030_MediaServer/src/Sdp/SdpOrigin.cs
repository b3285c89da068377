/*
 * Models the SDP origin line: user name, session id, session version, network type, address type
 * and unicast address. Values come from a parsed string or from the property setters, which reject
 * null for the four string fields, and ToString joins them into an "o=" line. Unlike the
 * connection line, this class accepts both IP4 and IP6.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace MediaServer.Sdp
{
    public class SdpOrigin : ICloneable
    {
        /// <summary>
        /// Starts as the "-" placeholder; the other strings start null and print as empty text
        /// until they are set.
        /// </summary>
        private string userName = "-";
        private string sessionId;
        private string sessionVersion;
        private NetworkType networkType;
        private AddressType addressType;
        private string unicastAddress;

        public SdpOrigin()
        {
        }

        public SdpOrigin(string sdpOriginData)
        {
            ParseSdpOriginData(sdpOriginData);
        }

        public string UserName
        {
            get { return userName; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                userName = value;
            }
        }

        public string SessionId
        {
            get { return sessionId; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                sessionId = value;
            }
        }

        public string SessionVersion
        {
            get { return sessionVersion; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                sessionVersion = value;
            }
        }

        public NetworkType NetworkType
        {
            get { return networkType; }
            set { networkType = value; }
        }

        public AddressType AddressType
        {
            get { return addressType; }
            set { addressType = value; }
        }

        public string UnicastAddress
        {
            get { return unicastAddress; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                unicastAddress = value;
            }
        }

        public override string ToString()
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "o={0} {1} {2} {3} {4} {5}",
                UserName,
                SessionId,
                SessionVersion,
                NetworkType.AsString(),
                AddressType.AsString(),
                UnicastAddress);
        }

        /// <summary>
        /// Goes through the setters for the user name, id and address, so a null in any of them
        /// throws ArgumentNullException; the version is written to the field directly and may stay
        /// null.
        /// </summary>
        public object Clone()
        {
            return new SdpOrigin
            {
                UserName = UserName,
                SessionId = SessionId,
                sessionVersion = SessionVersion,
                NetworkType = this.NetworkType,
                AddressType = this.AddressType,
                UnicastAddress = UnicastAddress
            };
        }

        private void ParseSdpOriginData(string sdpOriginData)
        {
            if (sdpOriginData == null)
            {
                throw new ArgumentNullException("sdpOriginData");
            }

            // The address is the next run of non-whitespace characters, so IPv4, IPv6 and host
            // names are accepted.
            const string format =
                @"(?<UserName>[^ ]*) (?<SessionId>[^ ]*) (?<SessionVersion>[^ ]*) (?<NetworkType>IN) (?<AddressType>(IP4)|(IP6)) (?<UnicastAddress>\S+)";

            // Six space-separated fields, with the network type fixed to IN. No "o=" prefix is
            // removed and the first field can hold one, so "o=- 42 42 IN IP4 host" gives the user
            // name "o=-", while "- 42 42 IN IP4 host" gives "-", "42" and "42".
            Match parsedOriginData = Regex.Match(sdpOriginData, format);

            if (!parsedOriginData.Success)
            {
                throw new ArgumentException("sdpOriginData not recognized");
            }

            UserName = parsedOriginData.Groups["UserName"].Value;
            SessionId = parsedOriginData.Groups["SessionId"].Value;
            SessionVersion = parsedOriginData.Groups["SessionVersion"].Value;
            // The pattern already limits these two groups to IN and IP4 or IP6, so these
            // conversions cannot fail.
            NetworkType = SdpStringBuilder.ToNetworkType(parsedOriginData.Groups["NetworkType"].Value);
            AddressType = SdpStringBuilder.ToAddressType(parsedOriginData.Groups["AddressType"].Value);
            UnicastAddress = parsedOriginData.Groups["UnicastAddress"].Value;
        }
    }
}
