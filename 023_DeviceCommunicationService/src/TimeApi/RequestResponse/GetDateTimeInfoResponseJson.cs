/*
 * Envelope of a getDateTimeInfo reply. TimeApiService counts it valid only when data is present
 * and error is absent, and it ignores apiVersion, method and context.
 */
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.TimeApi.RequestResponse
{
    public class GetDateTimeInfoResponseJson
    {
        [JsonPropertyName("apiVersion")]
        public string ApiVersion { get; set; }

        [JsonPropertyName("method")]
        public string Method { get; set; }

        [JsonPropertyName("data")]
        public GetDateTimeInfoResponseDataJson Data { get; set; }

        [JsonPropertyName("error")]
        public TimeApiErrorJson Error { get; set; }

        [JsonPropertyName("context")]
        public string Context { get; set; }
    }
}
