/*
 * Request body for setting the device clock, fixed to apiVersion "1.0" and method "setDateTime".
 */
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.TimeApi.RequestResponse
{
    public class SetDateTimeRequestJson
    {
        /// <summary>
        /// dateTime is passed through as text; TimeApiService supplies it already formatted as
        /// yyyy-MM-ddTHH:mm:ssZ.
        /// </summary>
        public SetDateTimeRequestJson(string dateTime)
        {
            ApiVersion = "1.0";
            Method = "setDateTime";
            Params = new SetDateTimeRequestParamJson(dateTime);
        }

        [JsonPropertyName("apiVersion")]
        public string ApiVersion { get; set; }

        [JsonPropertyName("method")]
        public string Method { get; set; }

        [JsonPropertyName("params")]
        public SetDateTimeRequestParamJson Params { get; set; }
    }
}
