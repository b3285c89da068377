/*
 * Runs PostgreSQL's initdb tool to create a new database cluster. InitDb names the executable for
 * the CommandLineTool base and passes it the argument string from InitDbArguments, which fixes the
 * encoding, authentication and locale settings and takes the password file, superuser name, data
 * directory and custom configuration include from its constructor values.
 */
using static Telvonex.Core.Text.Txt;
using DatabaseManagement.RuntimeEnvironment;
using System;
using System.Threading;
using System.Threading.Tasks;
using DatabaseManagement.Connection.Models;

namespace DatabaseManagement.Tools;

internal class InitDb(IPostgreSqlInstallationLocationProvider postgreSqlInstallationLocationProvider, Func<ICommandLineToolLogger> loggerProvider)
    : CommandLineTool(postgreSqlInstallationLocationProvider, loggerProvider), IInitDb
{
    protected override string ToolFileName => "initdb.exe";

    public async Task ExecuteAsync(InitDbArguments initDbArguments, CancellationToken ct)
    {
        // The tool's result from RunAsync is not returned; callers only learn that the run
        // finished.
        await RunAsync(initDbArguments.ToString(), ct);
    }
}

public class InitDbArguments(string passwordFilePath, string dataDirectoryPath, PostgreSqlUserInfo postgreSqlUserInfo, string postgreSqlCustomConfigurationFilePath)
{
    /// <summary>
    /// Each fragment ends with a space so the options stay separated when passed to I; the quoted
    /// paths may contain spaces.
    /// </summary>
    public override string ToString() => 
        I($"--pwfile \"{passwordFilePath}\" ",
          $"--encoding=UTF-8 ",
          $"--auth=scram-sha-256 ",
          $"--locale-provider=builtin ",
          $"--builtin-locale=C.UTF-8 ",
          $"--lc-collate=C ",
          $"--lc-ctype=C ",
          $"--lc-messages=C ",
          $"--lc-monetary=C ",
          $"--lc-numeric=C ",
          $"--lc-time=C ",
          $"--username={postgreSqlUserInfo.Superuser.Username} ",
          $"--pgdata=\"{dataDirectoryPath}\" ",
          $"--set include=\"{postgreSqlCustomConfigurationFilePath}\""); // overwrite custom configuration created by initdb
}
