/*
 * Provides the paths for this console's logs, the tool log and the log4net configuration.
 */
namespace DbConsole
{
    internal interface IDbConsoleLocationProvider
    {
        string DbConsoleLogsPath { get; }
        string ToolsLogPath { get; }
        string Log4NetConfigPath { get; }
    }
}
