/*
 * Provides a generic Entity Framework repository that serves reads through an in-memory cache and
 * clears that cache after each successful write. Each read builds a string key from the method
 * name, the entity type and an id or translated SQL. It links that entry to a per-type
 * CancellationData, which sits in the same cache under the Type object itself. Writes stamp
 * Created or Updated in UTC and save at once. They then cancel the source of every entity type in
 * the model, which expires all cached reads and removes each source so the next read creates a
 * fresh one.
 */
using System.Linq.Expressions;
using Telvonex.Vehicle.Data.Common;
using Telvonex.Vehicle.Data.Common.Model;
using Telvonex.Vehicle.Data.DataAccess.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Primitives;

namespace Telvonex.Vehicle.Data.DataAccess.Repositories
{
    public class Repository<TEntity> : IRepository<TEntity> where TEntity : EntityBase
    {
        /// <summary>
        /// Holds query results under string keys and one CancellationData per entity CLR type under
        /// the Type object, so both kinds of entry share this cache.
        /// </summary>
        private readonly IMemoryCache memoryCache;
        protected readonly VehicleDataContext VehicleDataContext;

        public Repository(VehicleDataContext vehicleDataContext, IMemoryCache memoryCache)
        {
            this.VehicleDataContext = vehicleDataContext;
            this.memoryCache = memoryCache; 
        }

        public async Task<IList<TEntity>> GetAllAsync(CancellationToken ct)
        {
            try
            {
                // The key is the method name plus the type's full name, so all rows of one type
                // share a single entry until that type is invalidated.
                var cacheKey = $"{nameof(GetAllAsync)}-{typeof(TEntity)}";

                return (await memoryCache.GetOrCreateAsync(cacheKey, async entry =>
                {
                    // Linking the entry to the type's change token means cancelling that type's
                    // source evicts this list along with every other cached read of the type.
                    entry.AddExpirationToken(GetOrCreateMemoryCacheCancellationData(typeof(TEntity)).CancellationChangeToken);

                    // The token is used only when the entry is created; a cache hit returns
                    // without touching the database.
                    return await VehicleDataContext.Set<TEntity>().ToListAsync(ct);
                }))!;
            }
            catch (Exception e)
            {
                throw new DatabaseException($"{nameof(GetAllAsync)} Couldn't retrieve entities: {e}", e);
            }

        }

        public virtual async Task<bool> ExistsAsync(Expression<Func<TEntity, bool>> expression, CancellationToken ct)
        {
            try
            {
                // ToQueryString renders the filter as SQL text without running it, so two
                // expressions that translate to the same SQL share one cached answer.
                var cacheKey = $"{nameof(ExistsAsync)}-{typeof(TEntity)}-{VehicleDataContext.Set<TEntity>().Where(expression).ToQueryString()}";

                var results = await memoryCache.GetOrCreateAsync(cacheKey, async entry =>
                {
                    entry.AddExpirationToken(GetOrCreateMemoryCacheCancellationData(typeof(TEntity)).CancellationChangeToken);
                    // The boolean is cached whichever way it comes out, so a false result also
                    // stays until the next invalidation.
                    return await VehicleDataContext.Set<TEntity>().Where(expression).AnyAsync(ct);
                });

                return results;
            }
            catch (Exception e)
            {
                throw new DatabaseException($"{nameof(ExistsAsync)} Couldn't retrieve entities: {e}", e);
            }
        }

        public virtual async Task<IList<TEntity>> FindAsync(Expression<Func<TEntity, bool>> expression, CancellationToken ct)
        {
            try
            {
                var cacheKey = $"{nameof(FindAsync)}-{typeof(TEntity)}-{VehicleDataContext.Set<TEntity>().Where(expression).ToQueryString()}";

                var results = await memoryCache.GetOrCreateAsync(cacheKey, async entry =>
                {
                    entry.AddExpirationToken(GetOrCreateMemoryCacheCancellationData(typeof(TEntity)).CancellationChangeToken);

                    return await VehicleDataContext.Set<TEntity>().Where(expression).ToListAsync(ct);
                });

                // Repeated calls with the same key get the same list instance from the cache, so
                // changing it in place alters what later callers see.
                return results!;
            }
            catch (Exception e)
            {
                throw new DatabaseException($"{nameof(FindAsync)} Couldn't retrieve entities: {e}", e);
            }

        }

        public virtual async Task<TEntity> AddAsync(TEntity entity)
        {
            if (entity == null)
            {
                // Thrown before the try block, so a null argument surfaces as
                // ArgumentNullException rather than being wrapped in DatabaseException.
                throw new ArgumentNullException($"{nameof(AddAsync)} entity must not be null");
            }
            try
            {
                entity.Created = DateTime.UtcNow;
                await VehicleDataContext.AddAsync(entity);
                await VehicleDataContext.SaveChangesAsync();

                // Reached only after the save succeeds; a failed save leaves the cache as it was
                // and goes to the catch.
                InvalidateCacheAllEntityTypes();
                return entity;
            }
            catch (Exception e)
            {
                throw new DatabaseException($"{nameof(AddAsync)} {nameof(entity)} could not be saved: {e}", e);
            }

        }

        public virtual async Task<IEnumerable<TEntity>> AddRangeAsync(IEnumerable<TEntity> entities)
        {
            if (entities == null)
            {
                throw new ArgumentNullException($"{nameof(AddRangeAsync)} entities must not be null");
            }
            try
            {
                // An empty sequence skips the save and the invalidation and is returned as given.
                if (entities.Any())
                {

                    // Each item reads the clock separately, so timestamps within one batch may
                    // differ slightly.
                    foreach (var entity in entities)
                    {
                        entity.Created = DateTime.UtcNow;
                    }

                    await VehicleDataContext.AddRangeAsync(entities);
                    await VehicleDataContext.SaveChangesAsync();

                    InvalidateCacheAllEntityTypes();
                }
                return entities;
            }
            catch (Exception e)
            {
                throw new DatabaseException($"{nameof(AddRangeAsync)} {nameof(entities)} could not be saved: {e}", e);
            }
        }

        public virtual async Task<TEntity> UpdateAsync(TEntity entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException($"{nameof(UpdateAsync)} entity must not be null");
            }
            try
            {
                entity.Updated = DateTime.UtcNow;
                VehicleDataContext.Update(entity);
                await VehicleDataContext.SaveChangesAsync();

                InvalidateCacheAllEntityTypes();
                return entity;

            }
            catch (Exception e)
            {
                throw new DatabaseException($"{nameof(UpdateAsync)} {nameof(entity)} could not be updated: {e}", e);
            }

        }

        public virtual async Task<IEnumerable<TEntity>> UpdateRangeAsync(IEnumerable<TEntity> entities)
        {
            if (entities == null)
            {
                throw new ArgumentNullException($"{nameof(UpdateRangeAsync)} entities must not be null");
            }
            try
            {
                if (entities.Any())
                {
                    foreach (var entity in entities)
                    {
                        entity.Updated = DateTime.UtcNow;
                    }

                    VehicleDataContext.UpdateRange(entities);
                    await VehicleDataContext.SaveChangesAsync();

                    InvalidateCacheAllEntityTypes();
                }
                return entities;
            }
            catch (Exception e)
            {
                throw new DatabaseException($"{nameof(UpdateRangeAsync)} {nameof(entities)} could not be updated: {e}", e);
            }
        }

        public virtual async Task<TEntity> GetAsync(long id, CancellationToken cancellationToken = default)
        {
            try
            {
                // For example, id 42 gives the key "GetAsync-", then the type's full name, then
                // "-42", so each id has its own entry.
                var cacheKey = $"{nameof(GetAsync)}-{typeof(TEntity)}-{id}";

                var results = await memoryCache.GetOrCreateAsync(cacheKey, async entry =>
                {
                    entry.AddExpirationToken(GetOrCreateMemoryCacheCancellationData(typeof(TEntity)).CancellationChangeToken);

                    // When no row has the id this yields null, and that null is cached too, so the
                    // id keeps returning null until the next write or timed expiry.
                    return await VehicleDataContext.Set<TEntity>().FirstOrDefaultAsync(s => s.Id == id, cancellationToken);
                });

                if (results != null)
                {
                    return results;
                }
                // An empty entity (other than default Id=0) usually means the object wasn't retrieved from the Db so return null so the calling method can handle a not found scenario
                return null!;
            }
            catch (Exception e)
            {

                // Unlike the other methods this wraps in a plain Exception, so a caller catching
                // DatabaseException will not catch failures from here.
                throw new Exception($"{nameof(GetAsync)} Couldn't retrieve entity: {e}", e);
            }
        }

        /// <summary>
        /// Remove an entity from the database - feature of DbContext will perform action when SaveChanges() is called.
        /// </summary>
        /// <param name="entity">Any object which implements Entity base class</param>
        /// <returns>
        /// The removed entity
        /// </returns>
        public virtual async Task<TEntity> DeleteAsync(TEntity entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException($"{nameof(DeleteAsync)} entity must not be null");
            }
            try
            {
                VehicleDataContext.Remove(entity);
                await VehicleDataContext.SaveChangesAsync();

                InvalidateCacheAllEntityTypes();
                return entity;
            }
            catch (Exception e)
            {
                throw new DatabaseException($"{nameof(DeleteAsync)} {nameof(entity)} could not be deleted: {e}", e);
            }
        }

        public virtual async Task<IEnumerable<TEntity>> DeleteRangeAsync(IEnumerable<TEntity> entities)
        {
            if (entities == null)
            {
                throw new ArgumentNullException($"{nameof(DeleteRangeAsync)} entities must not be null");
            }
            try
            {
                if (entities.Any())
                {
                    VehicleDataContext.RemoveRange(entities);
                    await VehicleDataContext.SaveChangesAsync();

                    InvalidateCacheAllEntityTypes();
                }
                return entities;
            }
            catch (Exception e)
            {
                throw new DatabaseException($"{nameof(DeleteRangeAsync)} {nameof(entities)} could not be deleted: {e}", e);
            }
        }

        public void InvalidateCacheAllEntityTypes()
        {
            // Every entity type in the model is visited, so a write to one type drops cached reads
            // of all types.
            var entityTypes = VehicleDataContext.Model.GetEntityTypes();

            foreach (var entityType in entityTypes)
            {
                InvalidateCache(entityType.ClrType);
            }
        }

        private void InvalidateCache(object entityType)
        {
            // For a type never read, this creates a source only for it to be cancelled and removed
            // straight away.
            var cancellationData = GetOrCreateMemoryCacheCancellationData(entityType);
            // Cancelling fires the change token, which evicts every cached read linked to this
            // type, and also runs the callback registered when the source was made.
            cancellationData.CancellationTokenSource.Cancel();
            cancellationData.CancellationTokenSource.Dispose();
            // Removing the Type-keyed entry makes the next read create a fresh source, since
            // entries linked to a cancelled token would expire at once.
            memoryCache.Remove(entityType);
        }

        private CancellationData GetOrCreateMemoryCacheCancellationData(object entityType)
        {
            // Locking on the Type object serialises the check-and-set per type, so concurrent
            // first reads of one type do not each create a source.
            lock (entityType)
            {
                if (memoryCache.TryGetValue(entityType, out CancellationData? existingCancellationData) == false)
                {
                    // The source cancels itself after StringConstants.CacheHoursAutoExpire hours,
                    // which caps how long any cached read of the type lives even without writes.
                    var cancellationData = new CancellationData(new CancellationTokenSource(TimeSpan.FromHours(StringConstants.CacheHoursAutoExpire)));

                    // The timed cancellation clears the type through the same path a write uses.
                    cancellationData.CancellationTokenSource.Token.Register(() =>
                    {
                        InvalidateCache(entityType);
                    });

                    memoryCache.Set(entityType, cancellationData);

                    return cancellationData;
                }

                return existingCancellationData!;
            }

        }
    }
}
