/*
 * Shape of the call-service capability reply, a Capabilities object of boolean feature flags keyed
 * by upper-case names, from which ApiDiscoveryService reads SIP.
 */
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.ApiDiscovery.RequestResponse
{
    public class GetCallServiceCapabilitiesResponseJson
    {
        [JsonPropertyName("Capabilities")]
        public GetServiceCapabilitiesCapabilities? Capabilities { get; set; }
    }

    public class GetServiceCapabilitiesCapabilities
    {
        /// <summary>
        /// A missing SIP key deserializes to false, and a missing Capabilities object also ends as
        /// false through the service's null-coalescing.
        /// </summary>
        [JsonPropertyName("SIP")]
        public bool Sip { get; set; }
        
        [JsonPropertyName("DTMF")]
        public bool Dtmf { get; set; }
        
        [JsonPropertyName("AudioCodec")]
        public bool AudioCodec { get; set; }
        
        [JsonPropertyName("MediaEncryption")]
        public bool MediaEncryption { get; set; }
        
        [JsonPropertyName("Certificate")]
        public bool Certificate { get; set; }
        
        [JsonPropertyName("Attribute")]
        public bool Attribute { get; set; }
    }
}
