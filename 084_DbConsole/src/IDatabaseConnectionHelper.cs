/*
 * Builds the database connection description asynchronously from the parsed parameters; the backup
 * and restore services take that description as input.
 */
using DatabaseManagement.Connection;
using DbConsole.CommandLine;
using DbConsole.Console;
using System.Threading.Tasks;

namespace DbConsole
{
    internal interface IDatabaseConnectionHelper
    {
        Task<CustomDatabaseConnectionInfo> ConfigureConnectionAsync(Parameters parameters);
    }
}
