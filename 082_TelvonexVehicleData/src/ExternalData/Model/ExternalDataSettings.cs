using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.ExternalData.Model;

/// <summary>
/// Represents the external data settings configuration.
/// </summary>
public class ExternalDataSettings
{
    /// <summary>
    /// Gets or initializes the retention time in days.
    /// </summary>
    [JsonProperty("retentionTimeInDays")]
    public required int RetentionTimeInDays { get; init; }
}
