using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.ExternalData.Model;

/// <summary>
/// Request body whose single property is nested under the "addExternalDataSourceRequest" key when
/// serialized.
/// </summary>
internal class AddExternalDataSourceRequest
{
    /// <summary>
    /// Gets or sets the data of the external data source.
    /// </summary>
    [JsonProperty("addExternalDataSourceRequest")]
    public ExternalDataSourceData ExternalDataSourceData { get; set; }
}
