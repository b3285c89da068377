namespace Telvonex.Vehicle.Data.LicensePlate.Model;

/// <summary>
/// Display names of the three plate lists.
/// </summary>
public class LicensePlateListNames
{
    public string? AllowListName { get; set; }

    public string? BlockListName { get; set; }

    public string? CustomListName { get; set; }
}
