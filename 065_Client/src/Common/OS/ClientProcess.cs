using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using Telvonex.Core.Logging;

namespace Client.Common.OS;

public static class ClientProcess
{
    public static bool TryGetExecutingProcessPath(out string path)
    {
        // Null or empty when the host cannot report the executable path.
        path = System.Diagnostics.Process.GetCurrentProcess().MainModule?.FileName;
        return !string.IsNullOrEmpty(path);
    }

    public static bool TryStartClient()
    {
        var appPath = TryGetExecutingProcessPath(out var path);
        if (appPath)
        {
            try
            {
                Log.Info("Starting client");

                var commandLineArgs = Environment.GetCommandLineArgs();
                // Skips element 0, which is the executable path itself. The rest are quoted, so an
                // argument with spaces stays one argument.
                var arguments = string.Join(" ", commandLineArgs.Skip(1).Select(Quote));
                Process.Start(path, arguments);
                return true;
            }
            catch (Win32Exception ex)
            {
                Log.Error($"Failed to start client, which is probably due to too long arguments list or access problems: {ex}");
            }
        }
        else
        {
            Log.Error("Failed to start client, since no path to .exe was found");
        }

        return false;
    }

    /// <summary>
    /// Backslashes before a quote or the closing quote are doubled and quotes escaped, so the
    /// started process reads the argument back unchanged.
    /// </summary>
    private static string Quote(string argument)
    {
        return "\"" + Regex.Replace(Regex.Replace(argument, @"(\\*)""", @"$1$1\"""), @"(\\+)\z", @"$1$1") + "\"";
    }
}
