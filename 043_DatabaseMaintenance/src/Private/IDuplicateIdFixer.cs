/*
 * Fixes duplicate primary-key values in a named table, given the table and its key column, and
 * reports progress.
 */
using Telvonex.Core.Threading;
using System.Threading.Tasks;

namespace DatabaseMaintenance.Private
{
    internal interface IDuplicateIdFixer
    {
        Task CleanUpTableAsync(string connectionString, string table, string primaryKeyColumn, IPartialResult<MaintenanceProgress> partialResult);
    }
}
