/*
 * Plain settable account record. SipApi builds these from device replies and turns them back into
 * JSON for set requests. Id, the credentials, the registrar and several other fields are nullable,
 * while Name and Domain are declared non-nullable.
 */
namespace DeviceCommunication.Service.SessionInitiationProtocol
{
    public class SipAccountData
    {
        public string? Id { get; set; }

        public bool Enabled { get; set; }

        public string Name { get; set; }

        public string? CallerId { get; set; }

        public string? UserId { get; set; }

        public string? AuthenticationId { get; set; }

        public string? Password { get; set; }

        public string? Registrar { get; set; }

        public string Domain { get; set; }

        public bool IsDefault { get; set; }
        
        public bool AutoAnswerEnabled { get; set; }

        public string? TransportMode { get; set; }

        public string? DtmfConfigurationId { get; set; }

        public string? Certificate { get; set; }
    }
}
