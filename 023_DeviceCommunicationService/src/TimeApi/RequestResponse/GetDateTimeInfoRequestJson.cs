/*
 * Request body asking the device time API for date and time info; it serializes to apiVersion
 * "1.0" and method "getDateTimeInfo", with no params.
 */
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.TimeApi.RequestResponse
{
    public class GetDateTimeInfoRequestJson
    {
        public GetDateTimeInfoRequestJson()
        {
            ApiVersion = "1.0";
            Method = "getDateTimeInfo";
        }

        [JsonPropertyName("apiVersion")]
        public string ApiVersion { get; set; }

        [JsonPropertyName("method")]
        public string Method { get; set; }
    }
}
