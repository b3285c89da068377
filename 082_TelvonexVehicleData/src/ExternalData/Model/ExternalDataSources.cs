using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.ExternalData.Model;

/// <summary>
/// Represents a collection of external data sources and a flag indicating if it contains the last source.
/// </summary>
public class ExternalDataSources
{
    /// <summary>
    /// Gets or sets the list of external data sources.
    /// </summary>
    [JsonProperty("externalDataSources")]
    public IEnumerable<ExternalDataSource>? ExternalDataSourceList { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the list contains the last external data source.
    /// </summary>
    [JsonProperty("containsLastExternalDataSource")]
    public bool ContainsLastExternalDataSource { get; set; }
}
