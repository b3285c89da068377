using System.Text.RegularExpressions;
using DatabaseManagement.Tools;
using DatabaseManagement.Wrappers;

namespace DatabaseManagement.Backup;

/// <summary>
/// Writes a tool's output into a new backup file.
/// </summary>
internal static class BackupFileWriter
{
    /// <summary>
    /// Matches the pg_dumpall lines that create, alter or comment a role, capturing its name.
    /// </summary>
    private static readonly Regex RoleStatementRegex = new(@"^(?:CREATE|ALTER|COMMENT ON) ROLE (?:""((?:[^""]|"""")+)""|(\S+?))[ ;]", RegexOptions.Compiled);

    public static async Task WriteAsync(IFileInfoWrapper backupFileInfo, Stream standardOutputStream, CancellationToken ct)
    {
        await using var file = backupFileInfo.Create();
        await standardOutputStream.CopyToAsync(file, ct);
    }

    /// <summary>
    /// Leaves out the statements of superuser roles, so a restore never creates or changes a
    /// superuser of the target cluster.
    /// </summary>
    public static async Task WriteWithRolesFilterAsync(IFileInfoWrapper backupFileInfo, IProcessOutputLineStreamer standardOutputLines, IList<string> superusers, CancellationToken ct)
    {
        await using var file = backupFileInfo.Create();
        await using var writer = new StreamWriter(file);
        foreach (var line in standardOutputLines)
        {
            ct.ThrowIfCancellationRequested();
            var match = RoleStatementRegex.Match(line);
            if (match.Success)
            {
                var role = match.Groups[1].Success ? match.Groups[1].Value.Replace("\"\"", "\"") : match.Groups[2].Value;
                if (superusers.Contains(role))
                    continue;
            }

            await writer.WriteLineAsync(line);
        }
    }
}
