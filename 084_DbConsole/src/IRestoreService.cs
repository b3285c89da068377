/*
 * Runs a restore asynchronously from a connection description and the parsed parameters.
 */
using DatabaseManagement.Connection;
using DbConsole.CommandLine;
using System.Threading.Tasks;

namespace DbConsole
{
    internal interface IRestoreService
    {
        Task RestoreAsync(CustomDatabaseConnectionInfo connectionInfo, Parameters parameters);
    }
}
