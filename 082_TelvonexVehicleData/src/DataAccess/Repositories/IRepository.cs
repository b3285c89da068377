using System.Linq.Expressions;
using Telvonex.Vehicle.Data.DataAccess.Model;

namespace Telvonex.Vehicle.Data.DataAccess.Repositories;

/// <summary>
/// Common data access for types derived from EntityBase.
/// </summary>
public interface IRepository<TEntity>
    where TEntity : EntityBase
{
    /// <summary>
    /// Retrieves all the entities.
    /// </summary>
    /// <param name="ct">Cancellation token</param>
    /// <returns>All the entities</returns>
    Task<IList<TEntity>> GetAllAsync(CancellationToken ct);

    /// <summary>
    /// Retrieves the entity based on the supplied id.
    /// </summary>
    /// <param name="id">The id of the entity.</param>
    /// <param name="ct">Cancellation token</param>
    Task<TEntity> GetAsync(long id, CancellationToken ct);

    /// <summary>
    /// Adds an entity to the database.
    /// </summary>
    /// <param name="entity">The entity to add.</param>
    Task<TEntity> AddAsync(TEntity entity);

    /// <summary>
    /// Adds a range of entities to the database.
    /// </summary>
    /// <param name="entities">The entities to add.</param>
    Task<IEnumerable<TEntity>> AddRangeAsync(IEnumerable<TEntity> entities);

    /// <summary>
    /// Updates the entity in the database.
    /// </summary>
    /// <param name="entity">The entity to update.</param>
    Task<TEntity> UpdateAsync(TEntity entity);

    /// <summary>
    /// Updates a range of entities in the database.
    /// </summary>
    /// <param name="entities">The entities to update.</param>
    Task<IEnumerable<TEntity>> UpdateRangeAsync(IEnumerable<TEntity> entities);

    /// <summary>
    /// Deletes the entity from the database.
    /// </summary>
    /// <param name="entity">The entity to delete.</param>
    Task<TEntity> DeleteAsync(TEntity entity);

    /// <summary>
    /// Deletes a range of entities from the database.
    /// </summary>
    /// <param name="entity">The entity to delete.</param>
    Task<IEnumerable<TEntity>> DeleteRangeAsync(IEnumerable<TEntity> entity);

    /// <summary>
    /// Finds the entity based on a supplied expression.
    /// </summary>
    /// <param name="expression">The lambda expression to find the entity.</param>
    /// <param name="ct">Cancellation token</param>
    Task<IList<TEntity>> FindAsync(Expression<Func<TEntity, bool>> expression, CancellationToken ct);

    /// <summary>
    /// Finds if the entity based on a supplied expression exists in the database.
    /// </summary>
    /// <param name="expression">The lambda expression to find the entity.</param>
    /// <param name="ct">Cancellation token</param>
    Task<bool> ExistsAsync(Expression<Func<TEntity, bool>> expression, CancellationToken ct);

    /// <summary>
    /// Clears the cached data for all entity types, not only TEntity, so other repositories reload
    /// on their next read.
    /// </summary>
    void InvalidateCacheAllEntityTypes();
}
