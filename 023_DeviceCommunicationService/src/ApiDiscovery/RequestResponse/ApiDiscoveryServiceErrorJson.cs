/*
 * JSON shape of an error object with a numeric code, which is 0 if absent, and an optional
 * message.
 */
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.ApiDiscovery.RequestResponse
{
    public class ApiDiscoveryServiceErrorJson
    {
        [JsonPropertyName("code")]
        public int Code { get; set; }
        [JsonPropertyName("message")]
        public string? Message { get; set; }
    }
}
