namespace DatabaseManagement.Tools;

/// <summary>
/// Records one run of a PostgreSQL tool: start, each output and error line, exit code.
/// </summary>
public interface ICommandLineToolLogger
{
    ICommandLineToolLogger Initialize(string toolFileName);

    void LogStart(string filePath, string arguments);

    void LogOutputLine(string line);

    void LogErrorLine(string line);

    void LogExit(int exitCode);
}
