/*
 * Carries the source id in the inner object, serialized as sourceId even though the property is
 * internal.
 */
using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.ExternalData.Model;

internal class RemoveExternalDataSourceRequestData
{
    public RemoveExternalDataSourceRequestData(SourceId sourceId)
    {
        SourceId = sourceId;
    }

    [JsonProperty("sourceId")]
    internal SourceId SourceId { get; set; }
}
