/*
 * Holds the single params field of a setDateTime request: the new time as a string under the key
 * dateTime.
 */
using System.Text.Json.Serialization;

namespace DeviceCommunication.Service.TimeApi.RequestResponse
{
    public class SetDateTimeRequestParamJson
    {
        public SetDateTimeRequestParamJson(string dateTime)
        {
            DateTime = dateTime;
        }

        [JsonPropertyName("dateTime")]
        public string DateTime { get; set; }
    }
}
