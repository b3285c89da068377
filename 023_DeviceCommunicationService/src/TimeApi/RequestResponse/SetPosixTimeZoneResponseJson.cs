/*
 * Envelope of a setPosixTimeZone reply. TimeApiService treats it as valid only when data is
 * non-null and error is null, and ignores apiVersion, method and context.
 */
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.TimeApi.RequestResponse
{
    public class SetPosixTimeZoneResponseJson
    {
        [JsonPropertyName("apiVersion")]
        public string ApiVersion { get; set; }

        [JsonPropertyName("method")]
        public string Method { get; set; }

        [JsonPropertyName("data")]
        public SetPosixTimeZoneResponseDataJson Data { get; set; }

        [JsonPropertyName("error")]
        public TimeApiErrorJson Error { get; set; }

        [JsonPropertyName("context")]
        public string Context { get; set; }
    }
}
