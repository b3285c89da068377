/*
 * Defines the JSON shapes for SIP account requests: removing an account by id, setting an account,
 * and the id returned by a set. SipAccountJson is the account record shared with
 * GetSipAccountsResponseJson, and SipDataConverters maps it to and from SipAccountData. Each
 * request nests its payload under an "axcall:"-prefixed key, for example
 * {"axcall:SetSIPAccount":{"SIPAccount":{...}}}.
 */
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.SessionInitiationProtocol.RequestResponse
{
    public class SipAccountIdJson
    {
        [JsonPropertyName("SIPAccountId")]
        public string SipAccountId { get; set; }
    }

    public class SipAccountJson
    {
        /// <summary>
        /// The record carries its id as "Id", while the remove request and the set response use the
        /// separate key "SIPAccountId".
        /// </summary>
        [JsonPropertyName("Id")] 
        public string Id { get; set; }

        [JsonPropertyName("Enabled")]
        public bool Enabled { get; set; }

        [JsonPropertyName("Name")]
        public string Name { get; set; }

        [JsonPropertyName("CallerId")]
        public string CallerId { get; set; }

        [JsonPropertyName("UserId")]
        public string UserId { get; set; }

        [JsonPropertyName("AuthenticationId")]
        public string AuthenticationId { get; set; }

        [JsonPropertyName("Password")]
        public string Password { get; set; }

        [JsonPropertyName("Registrar")]
        public string Registrar { get; set; }

        /// <summary>
        /// Serialized as "PublicDomain" rather than "Domain"; changing the attribute would change
        /// the key on the wire.
        /// </summary>
        [JsonPropertyName("PublicDomain")]
        public string Domain { get; set; }

        [JsonPropertyName("IsDefault")]
        public bool IsDefault { get; set; }

        [JsonPropertyName("AutoAnswerEnabled")]
        public bool AutoAnswerEnabled { get; set; }

        /// <summary>
        /// Sent under the key "Transport"; the string is passed through with no check of its value.
        /// </summary>
        [JsonPropertyName("Transport")]
        public string TransportMode { get; set; }

        [JsonPropertyName("DTMFConfigurationId")]
        public string DtmfConfigurationId { get; set; }

        [JsonPropertyName("Certificate")]
        public string Certificate { get; set; }
    }

    public class RemoveSipAccountRequestJson
    {
        public RemoveSipAccountRequestJson(string sipAccountId)
        {
            // The id is not checked, so null or empty values go into the payload unchanged.
            SipAccountIdJson = new SipAccountIdJson()
            {
                SipAccountId = sipAccountId
            };
        }

        [JsonPropertyName("axcall:RemoveSIPAccount")]
        public SipAccountIdJson SipAccountIdJson { get; set; }
    }

    public class SetSipAccountRequestJson
    {
        public SetSipAccountRequestJson(SipAccountJson sipAccountJson)
        {
            SipAccount = new SipAccount
            {
                SipAccountJson = sipAccountJson,
            };
        }

        [JsonPropertyName("axcall:SetSIPAccount")]
        public SipAccount SipAccount { get; set; }
    }

    public class SipAccount
    {
        [JsonPropertyName("SIPAccount")]
        public SipAccountJson SipAccountJson { get; set; }
    }

    public class SetSipAccountResponseJson
    {
        [JsonPropertyName("SIPAccountId")]
        public string SipAccountId { get; set; }
    }
}
