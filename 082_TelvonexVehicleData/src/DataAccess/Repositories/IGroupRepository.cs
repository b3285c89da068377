namespace Telvonex.Vehicle.Data.DataAccess.Repositories;

/// <summary>
/// Repository for GroupEntity
/// </summary>
public interface IGroupRepository : IRepository<Model.GroupEntity>
{
    /// <summary>
    /// Updates a group with the supplied entity
    /// </summary>
    /// <param name="group">The group entity to update.</param>
    Task<Model.GroupEntity> UpdateGroupAsync(Model.GroupEntity group);
}
