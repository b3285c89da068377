/*
 * Runs pg_dumpall to export only cluster-wide global objects for a connection and streams its
 * standard output to the caller's handler. A password file is made from the connection info before
 * the run, and its name is put into the connection URI.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using static Telvonex.Core.Text.Txt;
using DatabaseManagement.Connection;
using DatabaseManagement.RuntimeEnvironment;

namespace DatabaseManagement.Tools;

internal class PgDumpAll(IPostgreSqlInstallationLocationProvider postgreSqlInstallationLocationProvider,
    Func<IDatabaseConnectionInfo, IProtectedPasswordFile> protectedPasswordFileProvider, Func<ICommandLineToolLogger> loggerProvider)
    : CommandLineTool(postgreSqlInstallationLocationProvider, loggerProvider), IPgDumpAll
{
    protected override string ToolFileName => "pg_dumpall.exe";

    public async Task<int> ExecuteAsync(IDatabaseConnectionInfo databaseConnectionInfo, Func<IProcessOutputLineStreamer, Task> standardOutputHandler, CancellationToken ct)
    {
        // The using declaration keeps the password file until the method returns, after the
        // awaited run has finished.
        using var passwordFile = protectedPasswordFileProvider(databaseConnectionInfo);

        return await RunAsync(GetArguments(databaseConnectionInfo, passwordFile.FullName), ct, standardOutputHandler);
    }

    /// <summary>
    /// --no-password stops the tool from prompting, so the password must come from the file named
    /// in the URI.
    /// </summary>
    private static string GetArguments(IDatabaseConnectionInfo databaseConnectionInfo, string passwordFileName) => 
        I($"--dbname={databaseConnectionInfo.GetConnectionUri(passwordFileName)} ",
          $"--globals-only ",
          $"--no-password");
}
