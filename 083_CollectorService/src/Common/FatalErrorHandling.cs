/*
 * Last-resort error reporting that writes a timestamped message plus the exception text to the
 * console. It also writes them to a file named after the executing assembly in the application's
 * base directory, replacing any earlier file. It returns false instead of throwing when anything
 * fails.
 */
using System.Reflection;

namespace CollectorService.Common;

internal static class FatalErrorHandling
{
    private const string FatalTextLogFilenameAddendum = ".exe.LastFatalError.log";

    public static bool TryWriteFatalTextLog(Exception exception, string logMessage)
    {
        try
        {
            string errorMessageSuffix = $"{DateTime.Now} - {logMessage}\n\n{exception}";

            TryWriteLineToConsole();
            TryWriteLineToConsole(errorMessageSuffix);

            Assembly currentAssembly = Assembly.GetExecutingAssembly();
            string lastErrorFilename = currentAssembly.GetName().Name + FatalTextLogFilenameAddendum;
            string assemblyFolder = AppContext.BaseDirectory;
            // The exception thrown here is caught below, so a missing directory also ends in the
            // false result.
            string? parentDirectory = Path.GetDirectoryName(assemblyFolder) ?? throw new Exception("Could not get base directory.");
            string lastErrorFileNameWithPath = Path.Combine(parentDirectory, lastErrorFilename);

            File.WriteAllText(lastErrorFileNameWithPath, errorMessageSuffix);

            return true;
        }
        catch
        {
            TryWriteLineToConsole("Could not write last fatal error log.");
            return false;
        }
    }

    /// <summary>
    /// Console failures are swallowed so they never stop the file write.
    /// </summary>
    private static void TryWriteLineToConsole(string message = "")
    {
        try
        {
            Console.WriteLine(message);
        }
        catch
        {
        }
    }
}
