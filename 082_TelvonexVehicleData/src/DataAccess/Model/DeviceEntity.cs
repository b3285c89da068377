/*
 * Maps a device row with its name, MAC address, optional group link, optional list names and owned
 * plates, and converts it to domain models. GetLicensePlateLists splits the loaded plates by
 * ListType into three immutable sets, while GetLicensePlateListNames copies the names only.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Text.Json.Serialization;
using Telvonex.Vehicle.Data.Device.Model;
using Telvonex.Vehicle.Data.LicensePlate.Model;

namespace Telvonex.Vehicle.Data.DataAccess.Model;

[Table("DeviceEntity")]
public class DeviceEntity(string deviceId, string deviceName, string macAddress) : EntityBase
{
    [Required] public string DeviceId { get; set; } = deviceId;

    [Required] public string DeviceName { get; set; } = deviceName;

    [Required] public string MacAddress { get; set; } = macAddress;

    public string? AllowListName { get; set; }

    public string? CustomListName { get; set; }

    public string? BlockListName { get; set; }

    //FKs for DB relationships
    public long? GroupId { get; set; }

    /// <summary>
    /// JsonIgnore stops serialization from following the link back to the group, which lists this
    /// device.
    /// </summary>
    [JsonIgnore] public virtual GroupEntity? Group { get; set; }
    public virtual ICollection<LicensePlateEntity>? LicensePlates { get; set; }

    /// <summary>
    /// Keeps only id, name and MAC; list names, plates and the row Id are dropped.
    /// </summary>
    public DeviceModel ToDeviceModel() => new(DeviceId, DeviceName, MacAddress);

    public LicensePlateLists GetLicensePlateLists()
    {
        // Grouping happens on the entities because item models lack ListType; a null LicensePlates
        // collection or an absent type yields an empty set.
        Dictionary<LicensePlateListType, ImmutableHashSet<LicensePlateItemModel>>? allLists = LicensePlates?.GroupBy(p => p.ListType)
            .ToDictionary(g => g.Key, g => g.Select(i => i.ToLicensePlateItemModel()).ToImmutableHashSet());

        return new LicensePlateLists
        {
            AllowList = allLists?.GetValueOrDefault(LicensePlateListType.Allow) ?? ImmutableHashSet<LicensePlateItemModel>.Empty,
            CustomList = allLists?.GetValueOrDefault(LicensePlateListType.Custom) ?? ImmutableHashSet<LicensePlateItemModel>.Empty,
            BlockList = allLists?.GetValueOrDefault(LicensePlateListType.Block) ?? ImmutableHashSet<LicensePlateItemModel>.Empty
        };
    }

    public LicensePlateListNames GetLicensePlateListNames() => new()
    {
        AllowListName = AllowListName,
        CustomListName = CustomListName,
        BlockListName = BlockListName
    };
}
