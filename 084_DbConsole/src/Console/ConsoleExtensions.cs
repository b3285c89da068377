/*
 * Writes a line to the console and logs the same text at info level.
 */
using Telvonex.Core.Logging;

namespace DbConsole.Console;

internal static class ConsoleExtensions
{
    public static void WriteLineAndLog(this IConsole console, string value)
    {
        console.WriteLine(value);
        Log.Info(value);
    }
}
