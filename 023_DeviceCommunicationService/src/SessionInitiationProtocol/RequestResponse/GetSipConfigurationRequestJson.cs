/*
 * Shapes the get-SIP-configuration exchange. The constructor fills the request with an empty
 * object, so it serializes as {"axcall:GetSIPConfiguration":{}}. The response reads the
 * configuration from "SIPConfiguration" and stays null if that key is absent.
 */
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.SessionInitiationProtocol.RequestResponse
{
    public class GetSipConfigurationRequestJson
    {
        public GetSipConfigurationRequestJson() 
        {
            AxcallGetSipConfiguration = new AxcallGetSipConfiguration();
        }
        [JsonPropertyName("axcall:GetSIPConfiguration")]
        public AxcallGetSipConfiguration AxcallGetSipConfiguration { get; set; }
    }

    public class AxcallGetSipConfiguration
    {
    }

    public class GetSipConfigurationResponseJson
    {
        [JsonPropertyName("SIPConfiguration")]
        public SipConfigurationJson SipConfiguration { get; set; }
    }
}
