/*
 * The command-line parser throws this exception for bad input, and its message can be shown to the
 * user as it is.
 */
namespace DbConsole.CommandLine;

public class CommandLineException : Exception
{
    public CommandLineException(string message) : base(message)
    {
    }
}
