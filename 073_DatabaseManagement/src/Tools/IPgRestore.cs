/*
 * Asynchronous restore tooling that reads a backup file's database name or restores it to a
 * connection.
 */
using DatabaseManagement.Wrappers;
using DatabaseManagement.Connection;
using System.Threading.Tasks;
using System.Threading;

namespace DatabaseManagement.Tools;

internal interface IPgRestore
{
    /// <summary>
    /// A null result means the backup file yielded no database name.
    /// </summary>
    Task<string?> GetDatabaseNameOrDefaultAsync(IFileInfoWrapper backupFile, CancellationToken ct);

    /// <summary>
    /// The overwriteExisting flag is passed with every restore call.
    /// </summary>
    Task<int> ExecuteAsync(IDatabaseConnectionInfo databaseConnectionInfo, IFileInfoWrapper backupFile, bool overwriteExisting, CancellationToken ct);
}
