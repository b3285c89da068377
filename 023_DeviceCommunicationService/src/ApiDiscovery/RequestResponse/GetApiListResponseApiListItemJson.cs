/*
 * One entry of the device's apiList array. All five fields are nullable, so missing keys
 * deserialize to null instead of failing, and the service copies them into
 * GetApiListResponseApiListItem.
 */
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.ApiDiscovery.RequestResponse
{
    public class GetApiListResponseApiListItemJson
    {
        [JsonPropertyName("id")]
        public string? Id { get; set; }
        
        [JsonPropertyName("version")]
        public string? Version { get; set; }
        
        [JsonPropertyName("status")]
        public string? Status { get; set; }
        
        [JsonPropertyName("docLink")]
        public string? DocLink { get; set; }
        
        [JsonPropertyName("name")]
        public string? Name { get; set; }
    }
}
