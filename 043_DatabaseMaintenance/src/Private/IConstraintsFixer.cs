/*
 * Cleans up one table for a foreign-key and primary-key pair, each given as a TABLE.COLUMN string,
 * and reports progress.
 */
using Telvonex.Core.Threading;
using System.Threading.Tasks;

namespace DatabaseMaintenance.Private
{
    internal interface IConstraintsFixer
    {
        Task CleanUpTableAsync(string connectionString, string foreignKey, string primaryKey, IPartialResult<MaintenanceProgress> partialResult);
    }
}
