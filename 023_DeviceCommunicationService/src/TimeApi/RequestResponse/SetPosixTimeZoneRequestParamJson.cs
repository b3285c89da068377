/*
 * Params of a setPosixTimeZone request: the zone string and the daylight-saving switch.
 */
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.TimeApi.RequestResponse
{
    public class SetPosixTimeZoneRequestParamJson
    {
        public SetPosixTimeZoneRequestParamJson(string posixTimeZone, bool enableDaylightSavingTime)
        {
            PosixTimeZone = posixTimeZone;
            EnableDaylightSavingTime = enableDaylightSavingTime;
        }

        [JsonPropertyName("posixTimeZone")]
        public string PosixTimeZone { get; set; }

        /// <summary>
        /// Serialized under the key enableDst, while the reply returns the same flag under
        /// dstEnabled, so the two keys differ.
        /// </summary>
        [JsonPropertyName("enableDst")]
        public bool EnableDaylightSavingTime { get; set; }
    }
}
