using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.LicensePlate.Model;

/// <summary>
/// The camera app's list_mgmt.cgi document: its lists with their mode and name.
/// </summary>
public class LicensePlateListsInfo
{
    [JsonProperty("lists")]
    public List<LicensePlateListInfo>? Lists { get; set; }
}
