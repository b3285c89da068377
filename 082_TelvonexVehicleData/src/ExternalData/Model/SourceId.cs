/*
 * Holds one source identifier, read from and written to JSON as id.
 */
using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.ExternalData.Model;

public class SourceId
{
    [JsonProperty("id")]
    public string? Id { get; set; }
}
