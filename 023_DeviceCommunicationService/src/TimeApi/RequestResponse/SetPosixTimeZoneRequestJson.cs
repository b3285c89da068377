/*
 * Request body that sets the device's POSIX time zone and daylight-saving switch, tagged
 * apiVersion "1.0" and method "setPosixTimeZone". The constructor arguments go straight into the
 * nested params object, so the zone string is sent exactly as passed.
 */
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.TimeApi.RequestResponse
{
    public class SetPosixTimeZoneRequestJson
    {
        public SetPosixTimeZoneRequestJson(string posixTimeZone, bool enableDaylightSavingTime)
        {
            ApiVersion = "1.0";
            Method = "setPosixTimeZone";
            Params = new SetPosixTimeZoneRequestParamJson(posixTimeZone, enableDaylightSavingTime);
        }

        [JsonPropertyName("apiVersion")]
        public string ApiVersion { get; set; }

        [JsonPropertyName("method")]
        public string Method { get; set; }

        [JsonPropertyName("params")]
        public SetPosixTimeZoneRequestParamJson Params { get; set; }
    }
}
