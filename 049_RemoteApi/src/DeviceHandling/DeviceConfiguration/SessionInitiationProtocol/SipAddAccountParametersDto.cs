namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.SessionInitiationProtocol
{
    using System.Runtime.Serialization;

    /// <summary>
    /// A SIP account to add to a device.
    /// </summary>
    [DataContract]
    public class SipAddAccountParametersDto
    {
        public SipAddAccountParametersDto(
            bool enabled,
            bool isDefault,
            bool autoAnswerEnabled,
            string name,
            string userId,
            string domain,
            string password,
            string authenticationId,
            string callerId,
            string registrar,
            TransportMode transportMode)
        {
            Enabled = enabled;
            IsDefault = isDefault;
            AutoAnswerEnabled = autoAnswerEnabled;
            Name = name;
            UserId = userId;
            Domain = domain;
            Password = password;
            AuthenticationId = authenticationId;
            CallerId = callerId;
            Registrar = registrar;
            TransportMode = transportMode;
        }

        [DataMember] public bool Enabled { get; private set; }
        [DataMember] public bool IsDefault { get; private set; }
        [DataMember] public bool AutoAnswerEnabled { get; private set; }
        [DataMember] public string Name { get; private set; }
        [DataMember] public string UserId { get; private set; }
        [DataMember] public string Domain { get; private set; }
        [DataMember] public string Password { get; private set; }
        [DataMember] public string AuthenticationId { get; private set; }
        [DataMember] public string CallerId { get; private set; }
        [DataMember] public string Registrar { get; private set; }
        [DataMember] public TransportMode TransportMode { get; private set; }
    }
}
