/*
 * Builds a removal request body. Newtonsoft writes the internal Data property under
 * removeExternalDataSourceRequest because it carries JsonProperty.
 */
using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.ExternalData.Model;

public class RemoveExternalDataSourceRequest
{
    public RemoveExternalDataSourceRequest(SourceId sourceId)
    {
        Data = new RemoveExternalDataSourceRequestData(sourceId);
    }

    [JsonProperty("removeExternalDataSourceRequest")]
    internal RemoveExternalDataSourceRequestData Data { get; set; }
}
