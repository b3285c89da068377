/*
 * Defines the System.Text.Json shapes for setting and removing DTMF configurations. Each request
 * nests its payload under a key with an "axcall:" prefix. A remove request serializes as
 * {"axcall:RemoveDTMFConfiguration":{"DTMFConfigurationId":...}}. A set request serializes as
 * {"axcall:SetDTMFConfiguration":{"DTMFConfiguration":{"Name":...}}}. The set response carries
 * back only the configuration id.
 */
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.SessionInitiationProtocol.RequestResponse
{
    public class ConfigurationIdJson
    {
        [JsonPropertyName("DTMFConfigurationId")]
        public string ConfigurationId { get; set; }
    }

    public class DtmfConfigurationJson
    {
        [JsonPropertyName("Name")]
        public string Name { get; set; }
    }

    public class RemoveDtmfConfigurationRequestJson
    {
        public RemoveDtmfConfigurationRequestJson(string configurationId)
        {
            // The id is not checked, so a null or empty id reaches the payload unchanged.
            ConfigurationIdJson = new ConfigurationIdJson { ConfigurationId = configurationId };
        }

        [JsonPropertyName("axcall:RemoveDTMFConfiguration")]
        public ConfigurationIdJson ConfigurationIdJson { get; set; }
    }

    public class SetDtmfConfigurationRequestJson
    {
        public SetDtmfConfigurationRequestJson(DtmfConfigurationJson dtmfConfigurationJson)
        {
            DtmfConfiguration = new DtmfConfiguration()
            {
                DtmfConfigurationJson = dtmfConfigurationJson,
            };
        }

        [JsonPropertyName("axcall:SetDTMFConfiguration")]
        public DtmfConfiguration DtmfConfiguration { get; set; }
    }


    public class DtmfConfiguration
    {
        [JsonPropertyName("DTMFConfiguration")]
        public DtmfConfigurationJson DtmfConfigurationJson { get; set; }
    }

    public class SetDtmfConfigurationResponseJson
    {
        [JsonPropertyName("DTMFConfigurationId")]
        public string DtmfConfigurationId { get; set; }
    }
}
