/*
 * Formats one run of a command-line tool into a sectioned text log and queues each line on the
 * shared file writer under a per-run name. Initialize must come first to set that name. LogStart
 * writes the time, executable and arguments sections and opens OUTPUT, where output lines are
 * written as they arrive. Error lines are held back until LogExit writes them in their own
 * section, adds the exit code and ends the log.
 */
using System.Globalization;

using Telvonex.Core.Logging;
using Telvonex.Core.Text;

using DatabaseManagement.Tools;

namespace DbConsole;

internal class PostgreSqlToolLogger(IPostgreSqlToolLogFileWriter fileWriter) : ICommandLineToolLogger
{
    private IPostgreSqlToolLogFileWriter fileWriter = fileWriter;
    private readonly List<(string Line, TimeOnly Elapsed)> errorLines = [];
    private string? logName;

    private static TimeOnly Now => TimeOnly.FromDateTime(DateTime.Now);

    public ICommandLineToolLogger Initialize(string toolFileName)
    {
        string toolName = Path.GetFileNameWithoutExtension(toolFileName);
        // For example, pg_dump.exe started at 14:30:05.123 gives a name ending in
        // "_143005123_pg_dump".
        string logSuffix = DateTime.Now.ToString("HHmmssfff", CultureInfo.InvariantCulture);
        logName = Txt.I($"{Execution.Identifier}_{logSuffix}_{toolName}");
        return this;
    }

    public void LogStart(string filePath, string arguments)
    {
        LogHeader("TIME", true);
        LogLine(DateTime.Now.ToString(@"yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture));

        LogHeader("EXECUTABLE");
        LogLine(filePath);

        LogHeader("ARGUMENTS");
        LogLine(arguments);

        LogHeader("OUTPUT");
    }

    public void LogExit(int exitCode)
    {
        LogHeader("ERROR");
        foreach ((string line, var elapsed) in errorLines)
        {
            LogLine(line, elapsed);
        }

        LogHeader("EXIT CODE");
        LogLine(exitCode.ToString(CultureInfo.InvariantCulture));

        fileWriter.QueueEndOfLog(logName!);
    }

    public void LogOutputLine(string line)
    {
        LogLine(line, Now);
    }

    public void LogErrorLine(string line)
    {
        // Each error line keeps the time it arrived, so the later ERROR section still shows when
        // it happened.
        errorLines.Add((line, Now));
    }

    private void LogHeader(string header, bool firstLine = false)
    {
        // Every header except the first is preceded by a blank line, because QueueEntry turns a
        // missing line into an empty string.
        if (!firstLine)
        {
            fileWriter.QueueEntry(logName!);
        }

        fileWriter.QueueEntry(logName!, header.ToUpperInvariant());
    }

    /// <summary>
    /// Lines are indented two spaces, and output and error lines also get an HH:mm:ss.fff time
    /// prefix.
    /// </summary>
    private void LogLine(string line, TimeOnly? time = null)
    {
        if (time != null)
        {
            string timePrefix = time.Value.ToString(@"HH:mm:ss.fff", CultureInfo.InvariantCulture);
            fileWriter.QueueEntry(logName!, Txt.I($"  {timePrefix} {line}"));
        }
        else
        {
            fileWriter.QueueEntry(logName!, Txt.I($"  {line}"));
        }
    }
}
