/*
 * Runs the contents of one file against a described database connection, asynchronously.
 */
using DatabaseManagement.Connection;

namespace DatabaseManagement.Tools;


internal interface IPsql
{
    Task ExecuteAsync(IDatabaseConnectionInfo databaseConnectionInfo, FileInfo fileInfo, CancellationToken ct);
}
