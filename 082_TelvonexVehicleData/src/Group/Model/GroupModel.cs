/*
 * Carries a group with its devices and three named license plate lists, and converts it into a
 * GroupEntity from the data access model.
 */
using System.Collections.Immutable;
using System.ComponentModel.DataAnnotations;
using Telvonex.Vehicle.Data.DataAccess.Model;
using Telvonex.Vehicle.Data.Device.Model;
using Telvonex.Vehicle.Data.LicensePlate.Model;

namespace Telvonex.Vehicle.Data.Group.Model
{
    public class GroupModel
    {
        [Required]
        public long Id { get; set; }

        public string? Name { get; set; }

        public string? AllowListName { get; set; }

        public string? CustomListName { get; set; }

        public string? BlockListName { get; set; }

        public ImmutableHashSet<LicensePlateItemModel>? AllowList { get; set; }

        public ImmutableHashSet<LicensePlateItemModel>? CustomList { get; set; }

        public ImmutableHashSet<LicensePlateItemModel>? BlockList { get; set; }

        public IEnumerable<DeviceModel>? Devices { get; set; }

        public GroupEntity ToGroupEntity()
        {
            // LicensePlates is set only when all three lists are present; if any one is null, the
            // whole result is null. Otherwise plates are flattened in Allow, Custom, Block order,
            // each tagged with its list type, so 2 allow, 0 custom and 1 block give 3 entities.
            List<LicensePlateEntity>? licensePlateEntities = AllowList == null || CustomList == null || BlockList == null
                ? null
                : AllowList.Select(i => i.ToLicensePlateItemEntity(LicensePlateListType.Allow))
                    .Concat(CustomList.Select(i => i.ToLicensePlateItemEntity(LicensePlateListType.Custom)))
                    .Concat(BlockList.Select(i => i.ToLicensePlateItemEntity(LicensePlateListType.Block))).ToList();

            // Devices is used without a null check, so it must be set before this is called.
            return new GroupEntity
            {
                Id = Id,
                Name = Name,
                Devices = Devices.Select(c => c.ToDeviceEntity()).ToList(),
                AllowListName = AllowListName,
                CustomListName = CustomListName,
                BlockListName = BlockListName,
                LicensePlates = licensePlateEntities
            };
        }
    }
}
