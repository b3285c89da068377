/*
 * Data section of a setDateTime reply, holding the dateTime value the device returns.
 */
using System;
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.TimeApi.RequestResponse
{
    public class SetDateTimeResponseDataJson
    {
        [JsonPropertyName("dateTime")]
        public DateTime DateTime { get; set; }
    }
}
