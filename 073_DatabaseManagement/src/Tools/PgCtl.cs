/*
 * Controls a PostgreSQL server through pg_ctl for start, stop and status. Every call builds its
 * arguments from a subcommand plus the "data" folder under the configured data path. Status parses
 * the tool's output for the server process id.
 */
using static Telvonex.Core.Text.Txt;
using DatabaseManagement.RuntimeEnvironment;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using DatabaseManagement.Configuration;

namespace DatabaseManagement.Tools;

internal class PgCtl(IPostgreSqlInstallationLocationProvider postgreSqlInstallationLocationProvider, IPostgreSqlDataLocationProvider postgreSqlDataLocationProvider, Func<ICommandLineToolLogger> loggerProvider)
    : CommandLineTool(postgreSqlInstallationLocationProvider, loggerProvider), IPgCtl
{
    protected override string ToolFileName => "pg_ctl.exe";

    private const string StartOption = "start";
    private const string StopOption = "stop";
    private const string StatusOption = "status";

    public async Task<int> StartAsync(CancellationToken ct)
    {
        // Returns the int that RunAsync yields for the start run.
        return await RunAsync(GetArguments(StartOption), ct, null, null, true);
    }

    public async Task StopAsync(CancellationToken ct)
    {
        await RunAsync(GetArguments(StopOption), ct);
    }

    public async Task<int?> GetPostgreSqlProcessIdOrDefaultAsync(CancellationToken ct)
    {
        var processId = default(int?);
        // Scans status output lines and keeps the first PID found; for a line like "server is
        // running (PID: 1234)" the id is 1234, and if no line matches it stays null.
        await RunAsync(GetArguments(StatusOption), ct, outputLineStreamer =>
        {
            processId = outputLineStreamer.Select(line =>
            {
                var match = ProcessIdRegex.Match(line);

                // The pattern allows zero digits, so "(PID: )" matches an empty value; TryParse
                // then fails and the line gives null.
                if (match.Success && int.TryParse(match.Value, out var id))
                    return (int?)id;

                return null;
            }).FirstOrDefault(id => id != null);
        });

        return processId;
    }

    private string GetArguments(string option) => 
        I($"{option} ",
          $"--pgdata=\"{Path.Combine(postgreSqlDataLocationProvider.PostgreSqlDataPath, "data")}\"");

    /// <summary>
    /// Lookbehind and lookahead keep "(PID: " and ")" out of the match, so the match value is just
    /// the digits.
    /// </summary>
    private static readonly Regex ProcessIdRegex = new Regex(@"(?<=\(PID: )[0-9]*(?=\))", RegexOptions.Compiled);
}
