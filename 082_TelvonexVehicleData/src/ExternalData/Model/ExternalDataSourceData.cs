using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.ExternalData.Model;
/// <summary>
/// Payload of an add request; every field is nullable, so absent values are serialized as JSON
/// null.
/// </summary>
internal class ExternalDataSourceData
{
    /// <summary>
    /// Gets or sets the key of the external data source.
    /// </summary>
    [JsonProperty("key")]
    public string? Key { get; set; }

    /// <summary>
    /// Gets or sets the name of the external data source.
    /// </summary>
    [JsonProperty("name")]
    public string? Name { get; set; }

    /// <summary>
    /// Gets or sets the plugin identifier of the external data source.
    /// </summary>
    [JsonProperty("pluginId")]
    public string? PluginId { get; set; }

    /// <summary>
    /// Gets or sets the view identifier of the external data source.
    /// </summary>
    [JsonProperty("viewId")]
    public string? ViewId { get; set; }
}
