/*
 * Queries the Entity Framework migration history: whether any migration is applied, how many are
 * applied, or whether a given one is.
 */
using System.Threading.Tasks;

namespace DatabaseMaintenance.Private
{
    internal interface IEfStateService
    {
        Task<bool> AnyMigrationAppliedAsync();

        Task<long> GetMigrationCountAsync();

        Task<bool> HasMigrationAsync(string migrationId);
    }
}
