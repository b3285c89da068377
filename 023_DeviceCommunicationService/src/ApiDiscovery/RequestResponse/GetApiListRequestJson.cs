/*
 * Request body for the API list query, whose constructor presets apiVersion to "1.0" and method to
 * getApiList, so a new instance is ready to serialize.
 */
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.ApiDiscovery.RequestResponse
{
    public class GetApiListRequestJson
    {
        public GetApiListRequestJson()
        {
            ApiVersion = "1.0";
            Method = "getApiList";
        }

        [JsonPropertyName("apiVersion")]
        public string ApiVersion { get; set; }
        
        [JsonPropertyName("method")]
        public string Method { get; set; }
    }
}
