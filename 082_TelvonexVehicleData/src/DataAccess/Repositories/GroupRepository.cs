/*
 * Updates a stored group by loading it by Id with its devices and license plates, copying in the
 * non-null values of the supplied group, and passing the tracked entity to the base UpdateAsync. A
 * null argument throws ArgumentNullException, and a group with no stored match returns null
 * without saving anything.
 */
namespace Telvonex.Vehicle.Data.DataAccess.Repositories;

using Telvonex.Vehicle.Data.DataAccess.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;

public class GroupRepository : Repository<GroupEntity>, IGroupRepository
{
    public GroupRepository(VehicleDataContext vehicleDataContext, IMemoryCache memoryCache)
        : base(vehicleDataContext, memoryCache)
    {
    }

    public async Task<GroupEntity?> UpdateGroupAsync(GroupEntity? group)
    {
        if (group == null)
        {
            throw new ArgumentNullException($"{nameof(UpdateGroupAsync)} group must not be null");
        }

        var entity = await this.PrepareGroupForUpdateAsync(group);

        if (entity is null)
        {
            return null;
        }
        else
        {
            return await base.UpdateAsync(entity);
        }
    }

    private async Task<GroupEntity?> PrepareGroupForUpdateAsync(GroupEntity group)
    {
        // retrieve existing entity
        var entity = await this.VehicleDataContext.Groups
            .Include(g => g.Devices)
            .Include(g => g.LicensePlates)
            .FirstOrDefaultAsync(g => g.Id == group.Id);

        if (entity is null)
        {
            return null;
        }

        // Each ?? keeps the stored value when the incoming one is null, so a group carrying only
        // Name "North" renames the group and leaves its list names and collections as loaded; a
        // non-null Devices or LicensePlates collection replaces the loaded one whole.
        entity.Name = group.Name ?? entity.Name;
        entity.Devices = group.Devices ?? entity.Devices;
        entity.AllowListName = group.AllowListName ?? entity.AllowListName;
        entity.CustomListName = group.CustomListName ?? entity.CustomListName;
        entity.BlockListName = group.BlockListName ?? entity.BlockListName;
        entity.LicensePlates = group.LicensePlates ?? entity.LicensePlates;

        return entity;
    }
}
