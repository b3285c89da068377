using Telvonex.Core.Text;
using DatabaseManagement.Backup;
using DatabaseManagement.Connection;
using DatabaseManagement.RuntimeEnvironment;

namespace DatabaseManagement.Tools;

internal class PgDump(IPostgreSqlInstallationLocationProvider postgreSqlInstallationLocationProvider,
    Func<IDatabaseConnectionInfo, IProtectedPasswordFile> protectedPasswordFileProvider, Func<ICommandLineToolLogger> loggerProvider)
    : CommandLineTool(postgreSqlInstallationLocationProvider, loggerProvider), IPgDump
{
    protected override string ToolFileName => "pg_dump.exe";

    public async Task<int> ExecuteAsync(IDatabaseConnectionInfo databaseConnectionInfo, Func<Stream, Task> inputStreamAction, CancellationToken ct, Exclude? exclude = null)
    {
        using var passwordFile = protectedPasswordFileProvider(databaseConnectionInfo);

        return await RunAsync(GetArguments(databaseConnectionInfo, passwordFile.FullName, exclude), ct, inputStreamAction);
    }

    /// <summary>
    /// Custom format, so pg_restore can read the archive's table of contents (database name) back.
    /// </summary>
    private static string GetArguments(IDatabaseConnectionInfo databaseConnectionInfo, string passwordFileName, Exclude? exclude)
    {
        var arguments = new List<FormattableString>
        {
            $"--dbname={databaseConnectionInfo.GetConnectionUri(passwordFileName)} ",
            $"--format=custom ",
            $"--no-password"
        };

        foreach (var schemaPattern in exclude?.SchemaPatterns ?? [])
            arguments.Add($" \"--exclude-schema={schemaPattern}\"");
        foreach (var tablePattern in exclude?.TablePatterns ?? [])
            arguments.Add($" \"--exclude-table={tablePattern}\"");

        return Txt.I(arguments.ToArray());
    }
}
