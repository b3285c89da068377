/*
 * Data section of a getDateTimeInfo reply as System.Text.Json reads it; a key missing from the
 * reply leaves its property at the default.
 */
using System;
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.TimeApi.RequestResponse
{
    public class GetDateTimeInfoResponseDataJson
    {
        [JsonPropertyName("dateTime")] 
        public DateTime DateTime { get; set; }

        [JsonPropertyName("localDateTime")]
        public DateTimeOffset LocalDateTime { get; set; }

        [JsonPropertyName("posixTimeZone")]
        public string PosixTimeZone { get; set; }

        /// <summary>
        /// The JSON key timeZone feeds IanaTimeZone in GetDateTimeInfoResponse, while posixTimeZone
        /// is kept separately.
        /// </summary>
        [JsonPropertyName("timeZone")]
        public string TimeZone { get; set; }

        [JsonPropertyName("dstEnabled")]
        public bool DstEnabled { get; set; }
    }
}
