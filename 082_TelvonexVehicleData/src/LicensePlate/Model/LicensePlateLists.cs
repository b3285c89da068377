using System.Collections.Immutable;

namespace Telvonex.Vehicle.Data.LicensePlate.Model;

/// <summary>
/// The three plate lists of a device or group.
/// </summary>
public class LicensePlateLists
{
    public ImmutableHashSet<LicensePlateItemModel> AllowList { get; set; } = ImmutableHashSet<LicensePlateItemModel>.Empty;

    public ImmutableHashSet<LicensePlateItemModel> BlockList { get; set; } = ImmutableHashSet<LicensePlateItemModel>.Empty;

    public ImmutableHashSet<LicensePlateItemModel> CustomList { get; set; } = ImmutableHashSet<LicensePlateItemModel>.Empty;
}
