/*
 * Runs a backup asynchronously from a connection description and the parsed parameters.
 */
using DatabaseManagement.Connection;
using DbConsole.CommandLine;
using System.Threading.Tasks;

namespace DbConsole
{
    internal interface IBackupService
    {
        Task BackupAsync(CustomDatabaseConnectionInfo connectionInfo, Parameters parameters);
    }
}
