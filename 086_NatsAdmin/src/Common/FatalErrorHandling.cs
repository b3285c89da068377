/*
 * Records a fatal error by writing a timestamped message and the exception to the console and to a
 * text file beside the application, catching any failure along the way.
 */
using System;
using System.IO;
using System.Reflection;

namespace NatsAdmin.Common;

internal static class FatalErrorHandling
{
    private const string FatalTextLogFilenameAddendum = ".exe.LastFatalError.txt";

    public static bool TryWriteFatalTextLog(Exception exception, string logMessage)
    {
        try
        {
            var errorMessage = $"{DateTime.Now} - {logMessage}\n\n{exception}";

            // An empty line first separates the report from earlier console output.
            TryWriteLineToConsole();
            TryWriteLineToConsole(errorMessage);

            var assembly = Assembly.GetExecutingAssembly();
            // An assembly named App gives App.exe.LastFatalError.txt, and each write replaces that
            // file.
            var logFilename = assembly.GetName().Name + FatalTextLogFilenameAddendum;
            var baseDir = AppContext.BaseDirectory;
            // BaseDirectory normally ends with a separator, so GetDirectoryName yields the base
            // directory itself.
            var parent = Path.GetDirectoryName(baseDir) ?? throw new("Could not get base directory.");
            var exeLogFilepath = Path.Combine(parent, logFilename);
            File.WriteAllText(exeLogFilepath, errorMessage);

            return true;
        }
        catch
        {
            TryWriteLineToConsole("Could not write last fatal error log.");
            return false;
        }
    }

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
