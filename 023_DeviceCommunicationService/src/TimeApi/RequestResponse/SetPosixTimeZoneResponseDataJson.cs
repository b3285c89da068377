/*
 * Data section of a setPosixTimeZone reply; its flag is read from the key dstEnabled into
 * EnableDaylightSavingTime.
 */
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.TimeApi.RequestResponse
{
    public class SetPosixTimeZoneResponseDataJson
    {
        [JsonPropertyName("posixTimeZone")]
        public string PosixTimeZone { get; set; }

        [JsonPropertyName("dstEnabled")]
        public bool EnableDaylightSavingTime { get; set; }
    }
}
