/*
 * Parses the command, a help flag and the options from the raw command line into parameter
 * objects.
 */
namespace DbConsole.CommandLine
{
    internal interface ICommandLineParser
    {
        void ParseCommand<TCommand>(string[] args, IParameters<TCommand> parameters, out bool help) where TCommand : struct;
        void ParseOptions(string[] args, IParameters parameters);
    }
}
