namespace Client.Configuration.Application.Settings.Servers
{
    using System;
    using System.Globalization;
    using System.Net;

    using Telvonex.ClientCommunication.Servers;

    /// <summary>
    /// One server of a server list (or of the recent connections): where it is, how to log on to it.
    /// Two entries are the same server when their address and port are the same (case ignored).
    /// </summary>
    [Serializable]
    public class ServerData
    {
        public const string LocalServerAddress = "localhost";

        public string Name { get; set; }

        public ServerId ServerId { get; set; }

        public InventoryId InventoryId { get; set; }

        public string Address { get; set; }

        /// <summary>
        /// Null follows the default port.
        /// </summary>
        public int? Port { get; set; }

        public string Domain { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool IsUsingCurrentUser { get; set; }

        public bool IsSavingCredentials { get; set; }

        public bool IsRemoteAccessServer { get; set; }

        public bool IsRemoteAccessV2Server { get; set; }

        public ServerAuthenticationMode AuthenticationMode { get; set; }

        /// <summary>
        /// "address" or "address:port"; an IPv6 address with a port is written in brackets.
        /// </summary>
        public string AddressAndPort
        {
            get
            {
                if (!Port.HasValue)
                {
                    return Address;
                }

                var address = Address != null && Address.Contains(":") && !Address.StartsWith("[", StringComparison.Ordinal) ? "[" + Address + "]" : Address;
                return string.Format(CultureInfo.InvariantCulture, "{0}:{1}", address, Port.Value);
            }

            set
            {
                var text = value?.Trim() ?? string.Empty;
                var portSeparator = text.LastIndexOf(':');
                var closingBracket = text.LastIndexOf(']');
                var isBareIPv6 = text.IndexOf(':') != portSeparator && closingBracket < 0;
                if (portSeparator > closingBracket && !isBareIPv6 && int.TryParse(text.Substring(portSeparator + 1), NumberStyles.None, CultureInfo.InvariantCulture, out var port))
                {
                    Address = text.Substring(0, portSeparator).Trim('[', ']');
                    Port = port;
                }
                else
                {
                    Address = text.Trim('[', ']');
                    Port = null;
                }
            }
        }

        /// <summary>
        /// "domain\user", or the user alone when there is no domain.
        /// </summary>
        public string UserNameAndDomain
        {
            get => string.IsNullOrEmpty(Domain) ? UserName : Domain + "\\" + UserName;

            set
            {
                var separator = value?.IndexOf('\\') ?? -1;
                Domain = separator < 0 ? null : value.Substring(0, separator);
                UserName = separator < 0 ? value : value.Substring(separator + 1);
            }
        }

        public bool IsUsingLocalServer => string.Equals(Address, LocalServerAddress, StringComparison.OrdinalIgnoreCase);

        public bool IsValidIpAddress => IPAddress.TryParse(Address, out _);

        /// <summary>
        /// Logs on as the current Windows user, or has a stored user name.
        /// </summary>
        public bool HasCredentials => IsUsingCurrentUser || !string.IsNullOrEmpty(UserName);

        public void UseLocalServer()
        {
            Address = LocalServerAddress;
            Port = null;
        }

        public bool IsSameAs(ServerInformation serverInformation)
        {
            return serverInformation != null && ServerId == serverInformation.ServerId;
        }

        public ServerData Clone()
        {
            return (ServerData)MemberwiseClone();
        }

        /// <summary>
        /// The certificate problem of the last log-on attempt, shown by the certificate warning.
        /// </summary>
        [field: NonSerialized]
        [System.Xml.Serialization.XmlIgnore]
        public Telvonex.ClientCommunication.Connection.CertificateValidationDetails CertificateValidationDetails { get; set; }

        /// <summary>
        /// Credentials the user chose not to save are forgotten (on log off).
        /// </summary>
        public void ClearTemporaryCredentials()
        {
            if (!IsSavingCredentials)
            {
                UserName = null;
                Domain = null;
                Password = null;
            }
        }

        /// <summary>
        /// Equals compares address and port only; this compares every stored value.
        /// </summary>
        public bool ContentEquals(ServerData other)
        {
            return other != null && Name == other.Name && ServerId == other.ServerId && InventoryId == other.InventoryId
                && Address == other.Address && Port == other.Port && Domain == other.Domain && UserName == other.UserName
                && Password == other.Password && IsUsingCurrentUser == other.IsUsingCurrentUser
                && IsSavingCredentials == other.IsSavingCredentials && IsRemoteAccessServer == other.IsRemoteAccessServer
                && IsRemoteAccessV2Server == other.IsRemoteAccessV2Server && AuthenticationMode == other.AuthenticationMode;
        }

        public override bool Equals(object obj)
        {
            return obj is ServerData other && string.Equals(AddressAndPort, other.AddressAndPort, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(AddressAndPort ?? string.Empty);
        }
    }
}
