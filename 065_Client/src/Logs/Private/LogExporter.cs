/*
 * Exports log models to a comma-separated text file and offers to open the folder it was saved in.
 * ExportLogListAsync checks its arguments and runs the synchronous ExportLogs on the thread pool.
 * ExportLogs builds the whole file in one StringBuilder: a header row, then one row per entry,
 * with the type, category and user columns present only when their flag is set, in the same order
 * in both. Free-text fields pass through ToCsvEscapedString. AskOpenExportFolder is a separate
 * step for the caller once the export has finished.
 */
namespace Client.Logs.Private;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;

using Client.Common;
using Client.Common.OS;
using Client.Common.Telemetering;
using Client.Logs.Data;

public class LogExporter : ILogExporter
{
    private const char Separator = ',';
    /// <summary>
    /// The double quote wraps any field that needs escaping, and a doubled quote stands for a
    /// literal quote inside such a field.
    /// </summary>
    private const string EscapeCharacter = "\"";
    private readonly IViewService viewService;
    /// <summary>
    /// A field containing any of these four strings (separator, quote, carriage return, line feed)
    /// is wrapped in quotes.
    /// </summary>
    private readonly string[] charactersToEscape = new[] { Separator.ToString(), EscapeCharacter, "\r", "\n" };

    public LogExporter(IViewService viewService)
    {
        this.viewService = viewService;
    }

    public async Task ExportLogListAsync(string path, bool includeLogGroup, bool includeUser, bool includeCategory, IEnumerable<LogModelBase> logs, CancellationToken ct)
    {
        Parameter.RequiresNotNull(path);
        Parameter.RequiresNotNull(logs);

        // The token goes to Task.Run as well as to ExportLogs, so an export cancelled before it
        // starts never runs.
        await Task.Run(() => ExportLogs(path, includeLogGroup, includeUser, includeCategory, logs, ct), ct);
    }

    public void AskOpenExportFolder(Window owner, string path)
    {
        // Only a Yes answer opens anything. The folder is the directory part of the path, so
        // exports\logs.csv opens exports.
        if (viewService.ShowMessageBoxWithTelemetry(owner, Properties.Resources.Export_ExportFinished, Properties.Resources.Export, MessageBoxButton.YesNo, MessageBoxImage.Information, UserInteractionTelemetryResources.BrowseTargetExportFolder) == MessageBoxResult.Yes)
        {
            ShellProcess.Start(Path.GetDirectoryName(path), owner, Properties.Resources.FailedBrowsing, Properties.Resources.Export);
        }
    }

    /// <summary>
    /// Null or empty input is returned unchanged, and so is text with none of the special
    /// characters. Otherwise quotes are doubled and the result is wrapped in quotes, so say "hi",
    /// ok becomes "say ""hi"", ok".
    /// </summary>
    private string ToCsvEscapedString(string input)
    {
        if (string.IsNullOrEmpty(input))
        {
            return input;
        }

        // string.Contains is passed as the predicate, testing the input against each of the four
        // strings in turn.
        if (charactersToEscape.Any(input.Contains))
        {
            // use double escape sign instead of single escape sign
            string escaped = input.Replace(EscapeCharacter, EscapeCharacter + EscapeCharacter, StringComparison.Ordinal);
            return EscapeCharacter + escaped + EscapeCharacter;
        }

        return input;
    }

    /// <summary>
    /// The StreamWriter opens the file at the start, replacing any existing file, but nothing is
    /// written until the last line. A cancelled export therefore leaves the file empty, and all
    /// rows stay in memory until the end.
    /// </summary>
    private void ExportLogs(string path, bool includeLogGroup, bool includeUser, bool includeCategory, IEnumerable<LogModelBase> logs, CancellationToken ct)
    {
        using TextWriter tw = new StreamWriter(path);

        var log = new StringBuilder();

        log.Append(Properties.Resources.Time);

        if (includeLogGroup)
        {
            log.Append(Separator);
            log.Append(Properties.Resources.Type);
        }

        if (includeCategory)
        {
            log.Append(Separator);
            log.Append(Properties.Resources.ExportLogs_Category);
        }

        log.Append(Separator);
        log.Append(Properties.Resources.ExportLogs_Message);
        log.Append(Separator);
        log.Append(Properties.Resources.ExportLogs_Details);

        if (includeUser)
        {
            log.Append(Separator);
            log.Append(Properties.Resources.User);
            log.Append(Separator);
            log.Append(Properties.Resources.ExportLogs_Computer);
            log.Append(Separator);
            log.Append(Properties.Resources.ExportLogs_Windows_User);
        }

        log.Append(Separator);
        log.Append(Properties.Resources.Server);
        log.Append(Separator);
        log.Append(Properties.Resources.Component);

        // Rows end with the writer's own NewLine, matching the line ending that WriteLine adds at
        // the end.
        log.Append(tw.NewLine);

        foreach (var logEntry in logs)
        {
            // Checked once per entry; cancellation throws OperationCanceledException out through
            // the awaited task.
            ct.ThrowIfCancellationRequested();

            var lm = logEntry;

            // The timestamp, type and category are written in their default string form without
            // escaping.
            log.Append(lm.LocalTimestamp);

            if (includeLogGroup)
            {
                log.Append(Separator);
                log.Append(lm.LogGroupType); // On Export Type column header name is "Type"
            }

            if (includeCategory)
            {
                log.Append(Separator);
                log.Append(lm.Category);
            }

            // The human-readable messages we get from the LogHandling may contain newlines and/or commas.
            // This is a problem when exporting to CSV since newlines breaks lines and commas breaks columns.
            // Therefore, we need to make sure that the messages containing such characters are correctly encoded (e.g. surrounded by quotation marks)
            // Without this, it would look like this in a spreadsheet software (Excel, Libre Office, Google Spreadsheet, ...):
            // 2019-01-03 10:50:46 Device/Camera logging PTZ control command: 0x4D, 0x4F, 0x1, 0x57, 0x0 |
            // |                  |                  |                      | ,0x0, 0x0, 0x80, 0x2B, 0x55, 0x0, 0x2B,|
            // |                  |                  |                      | 0x1                                    |
            log.Append(Separator);
            log.Append(this.ToCsvEscapedString(lm.Description));
            log.Append(Separator);
            log.Append(this.ToCsvEscapedString(lm.Details));

            if (includeUser)
            {
                log.Append(Separator);
                log.Append(this.ToCsvEscapedString(lm.UserName));
                log.Append(Separator);
                log.Append(this.ToCsvEscapedString(lm.ComputerName));
                log.Append(Separator);
                log.Append(this.ToCsvEscapedString(lm.WindowsUser));
            }

            log.Append(Separator);
            log.Append(this.ToCsvEscapedString(lm.ServerName));
            log.Append(Separator);
            log.Append(this.ToCsvEscapedString(lm.ComponentName));
            log.Append(tw.NewLine);
        }

        // WriteLine adds another line ending after the builder's content, whose last row already
        // ends in one, so the file ends with an empty line.
        tw.WriteLine(log);
    }
}
