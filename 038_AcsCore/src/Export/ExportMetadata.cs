/*
 * Carries the duration and pulse events that are written out as export metadata JSON; a collection
 * left null is omitted from the output because null properties are ignored.
 */
using System.Collections.ObjectModel;
using Telvonex.MediaStreaming;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace AcsCore.Export
{
  [JsonObject(ItemNullValueHandling = NullValueHandling.Ignore)]
  public class ExportMetadata
  {
    public ExportMetadata()
    {
    }

    [JsonProperty]
    public Collection<MetadataJson.DurationEvent> DurationEvents { get; set; }

    [JsonProperty]
    public Collection<MetadataJson.PulseEvent> PulseEvents { get; set; }
  }
}
