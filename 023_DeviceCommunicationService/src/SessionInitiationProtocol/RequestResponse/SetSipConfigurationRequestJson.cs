/*
 * Defines the JSON form of the SIP configuration and the request that writes it.
 * SipConfigurationJson mirrors SipConfigurationData field for field, with nested lists for STUN
 * servers, TURN servers and name/value attributes, and SipDataConverters copies between the two
 * types. The set request nests the record twice, as
 * {"axcall:SetSIPConfiguration":{"SIPConfiguration":{...}}}. GetSipConfigurationResponseJson reads
 * the same record from a top-level "SIPConfiguration" key.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.SessionInitiationProtocol.RequestResponse
{
    public class SipConfigurationJson
    {
        [JsonPropertyName("SIPEnabled")]
        public bool SipEnabled { get; set; }

        /// <summary>
        /// The ports and timeouts are plain ints with no range check here, and a missing key
        /// deserializes as 0.
        /// </summary>
        [JsonPropertyName("SIPPort")]
        public int SipPort { get; set; }

        [JsonPropertyName("SIPTLSPort")]
        public int SipTlsPort { get; set; }

        [JsonPropertyName("STUNEnabled")]
        public bool StunEnabled { get; set; }

        /// <summary>
        /// This list is left null when the JSON omits "STUNServers". ToSipConfigurationData calls
        /// Select on it, so a missing list makes that conversion throw.
        /// </summary>
        [JsonPropertyName("STUNServers")]
        public List<SipConfigurationStunServerJson> StunServers { get; set; }

        [JsonPropertyName("TURNEnabled")]
        public bool TurnEnabled { get; set; }

        /// <summary>
        /// The same null rule as for StunServers applies to this list and to Attribute.
        /// </summary>
        [JsonPropertyName("TURNServers")]
        public List<SipConfigurationTurnServerJson> TurnServers { get; set; }

        [JsonPropertyName("ICEEnabled")]
        public bool IceEnabled { get; set; }

        [JsonPropertyName("AllowIncomingCalls")]
        public bool AllowIncomingCalls { get; set; }

        [JsonPropertyName("Attribute")]
        public List<SipConfigurationAttributeJson> Attribute { get; set; }

        [JsonPropertyName("RTPStartPort")]
        public int RtpStartPort { get; set; }

        [JsonPropertyName("CallingTimeout")]
        public int CallingTimeout { get; set; }

        [JsonPropertyName("AnsweringTimeout")]
        public int AnsweringTimeout { get; set; }
    }

    public class SipConfigurationStunServerJson
    {
        [JsonPropertyName("Server")]
        public string Server { get; set; }
    }

    public class SipConfigurationTurnServerJson
    {
        [JsonPropertyName("Server")]
        public string Server { get; set; }
        [JsonPropertyName("Username")]
        public string UserName { get; set; }
        [JsonPropertyName("Password")]
        public string Password { get; set; }
    }

    public class SipConfigurationAttributeJson
    {
        [JsonPropertyName("Name")]
        public string Name { get; set; }
        [JsonPropertyName("Value")] 
        public string Value { get; set; }
    }

    public class SetSipConfigurationRequestJson
    {
        public SetSipConfigurationRequestJson(SipConfigurationJson sipConfigurationJson)
        {
            // The argument is wrapped, not copied, so later changes to it appear when the request
            // is serialized.
            SipConfiguration = new SipConfiguration()
            {
                SipConfigurationJson = sipConfigurationJson
            };
        }

        [JsonPropertyName("axcall:SetSIPConfiguration")]
        public SipConfiguration SipConfiguration { get; set; }
    }

    public class SipConfiguration
    {
        [JsonPropertyName("SIPConfiguration")]
        public SipConfigurationJson SipConfigurationJson { get; set; }
    }
}
