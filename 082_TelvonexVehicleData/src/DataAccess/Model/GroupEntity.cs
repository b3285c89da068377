/*
 * Maps a group row holding required list names, its license plates and its devices, and builds a
 * GroupModel from them. ToGroupModel calls GetLicensePlateLists, which sorts the loaded plates
 * into allow, custom and block sets by ListType. It also maps each device through ToDeviceModel,
 * so both navigation collections need to be loaded first for the model to be complete.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Text.Json.Serialization;
using Telvonex.Vehicle.Data.Group.Model;
using Telvonex.Vehicle.Data.LicensePlate.Model;

namespace Telvonex.Vehicle.Data.DataAccess.Model;

[Table("GroupEntity")]
public class GroupEntity : EntityBase
{
    [Required] public string Name { get; set; } = null!;

    [Required] public string AllowListName { get; set; }

    [Required] public string CustomListName { get; set; }

    [Required] public string BlockListName { get; set; }

    //FKs for DB relationships
    public virtual ICollection<LicensePlateEntity>? LicensePlates { get; set; }

    public virtual ICollection<DeviceEntity>? Devices { get; set; }

    public GroupModel ToGroupModel()
    {
        LicensePlateLists lists = GetLicensePlateLists();

        return new GroupModel
        {
            Id = Id,
            Name = Name,
            AllowListName = AllowListName,
            CustomListName = CustomListName,
            BlockListName = BlockListName,
            AllowList = lists.AllowList,
            CustomList = lists.CustomList,
            BlockList = lists.BlockList,
            Devices = Devices.Select(c => c.ToDeviceModel())
        };
    }

    public LicensePlateLists GetLicensePlateLists()
    {
        // Example: plates typed Allow, Allow, Block give an AllowList of two items (fewer if they
        // compare equal as models), a BlockList of one and an empty CustomList.
        Dictionary<LicensePlateListType, ImmutableHashSet<LicensePlateItemModel>>? allLists = LicensePlates?.GroupBy(p => p.ListType)
            .ToDictionary(g => g.Key, g => g.Select(i => i.ToLicensePlateItemModel()).ToImmutableHashSet());

        return new LicensePlateLists
        {
            AllowList = allLists?.GetValueOrDefault(LicensePlateListType.Allow) ?? ImmutableHashSet<LicensePlateItemModel>.Empty,
            CustomList = allLists?.GetValueOrDefault(LicensePlateListType.Custom) ?? ImmutableHashSet<LicensePlateItemModel>.Empty,
            BlockList = allLists?.GetValueOrDefault(LicensePlateListType.Block) ?? ImmutableHashSet<LicensePlateItemModel>.Empty
        };
    }

    /// <summary>
    /// Copies only the names, not the plates.
    /// </summary>
    public LicensePlateListNames GetLicensePlateListNames() => new()
    {
        AllowListName = AllowListName,
        CustomListName = CustomListName,
        BlockListName = BlockListName
    };
}
