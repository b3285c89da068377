using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.ExternalData.Model;

/// <summary>
/// Represents an external data source.
/// </summary>
public class ExternalDataSource
{
    /// <summary>
    /// Gets or sets the key of the external data source.
    /// </summary>
    [JsonProperty("key")]
    public string? Key { get; set; }

    /// <summary>
    /// Gets or sets the component ID of the external data source.
    /// </summary>
    [JsonProperty("pluginId")]
    public string? ComponentId { get; set; }

    /// <summary>
    /// Gets or sets the source ID of the external data source.
    /// </summary>
    [JsonProperty("sourceId")]
    public SourceId? SourceId { get; set; }
}
