/*
 * Outer envelope of the API list reply. The service counts a reply as valid only when data is
 * present and error is absent, e.g. a body with just an error object yields an invalid response
 * with an empty list.
 */
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.ApiDiscovery.RequestResponse
{
    public class GetApiListResponseJson
    {
        [JsonPropertyName("apiVersion")]
        public string? ApiVersion { get; set; }
        
        [JsonPropertyName("context")]
        public string? Context { get; set; }
        
        [JsonPropertyName("method")]
        public string? Method { get; set; }
        
        [JsonPropertyName("data")]
        public GetApiListResponseDataJson? Data { get; set; }
        
        [JsonPropertyName("error")]
        public DeviceCommunication.Service.TimeApi.RequestResponse.TimeApiErrorJson? Error { get; set; }
    }
}
