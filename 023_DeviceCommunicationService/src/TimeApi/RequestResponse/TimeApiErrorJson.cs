/*
 * Error object that a time API reply may carry; if it is present at all, TimeApiService marks the
 * call invalid.
 */
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.TimeApi.RequestResponse
{
    public class TimeApiErrorJson
    {
        [JsonPropertyName("code")]
        public int Code { get; set; }

        [JsonPropertyName("message")]
        public string Message { get; set; }
    }
}
