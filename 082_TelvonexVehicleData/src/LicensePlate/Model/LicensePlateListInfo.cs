using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.LicensePlate.Model;

/// <summary>
/// One list on the camera app: mode "allow", "block" or "none" (custom), and its name.
/// </summary>
public class LicensePlateListInfo
{
    [JsonProperty("mode")]
    public string? Mode { get; set; }

    [JsonProperty("name")]
    public string? Name { get; set; }
}
