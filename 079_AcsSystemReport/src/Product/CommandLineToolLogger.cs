using DatabaseManagement.Tools;
using Telvonex.Core.Logging;

namespace AcsSystemReport.Product
{
    /// <summary>
    /// Writes each run of a PostgreSQL tool (the database dump of the report) to the program's log: the tool, its
    /// arguments, its output and error lines and its exit code.
    /// </summary>
    internal sealed class CommandLineToolLogger : ICommandLineToolLogger
    {
        private string toolName;

        public ICommandLineToolLogger Initialize(string toolFileName)
        {
            toolName = System.IO.Path.GetFileNameWithoutExtension(toolFileName);
            return this;
        }

        public void LogStart(string filePath, string arguments)
        {
            Log.Info("{0}: {1} {2}", toolName, filePath, arguments);
        }

        public void LogOutputLine(string line)
        {
            Log.Info("{0}: {1}", toolName, line);
        }

        public void LogErrorLine(string line)
        {
            Log.Warn("{0}: {1}", toolName, line);
        }

        public void LogExit(int exitCode)
        {
            Log.Info("{0} exited with {1}", toolName, exitCode);
        }
    }
}
