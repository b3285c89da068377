/*
 * Describes the JSON body posted by AddExternalDataAsync: an outer object whose single
 * addExternalDataRequest key wraps a time, a source, a type and a payload. OptIn serialization
 * means only members marked with JsonProperty are written.
 */
using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.ExternalData.Model
{
    [JsonObject(MemberSerialization.OptIn)]
    public class AddExternalDataRequest
    {
        [JsonProperty("addExternalDataRequest")]
        public ExternalDataRequest ExternalDataRequest { get; set; }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class ExternalDataRequest
    {
        [JsonProperty("occurrenceTime")]
        public DateTime OccurrenceTime { get; set; }

        [JsonProperty("source")]
        public string Source { get; set; }

        [JsonProperty("externalDataType")]
        public string ExternalDataType { get; set; }

        [JsonProperty("data")]
        public Data Data { get; set; }
    }

    /// <summary>
    /// Has no members; the payload's fields come from whichever derived type is assigned to
    /// ExternalDataRequest.Data.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public abstract class Data
    {
    }
}
