/*
 * Parses command-line arguments in two stages. ParseCommand reads the first argument as a
 * case-insensitive enum command and lets the parameters object accept or reject it. It also
 * reports whether help was asked for. ParseOptions maps every "--name" argument to the argument
 * objects that ParametersAnalyzer finds through Option attributes. It sets flags and takes the
 * values that follow each option. Every failure is raised as a CommandLineException with a message
 * fit for the user.
 */
using DbConsole.CommandLine.Arguments;
using Telvonex.Core.Text;

namespace DbConsole.CommandLine;

internal class CommandLineParser : ICommandLineParser
{
    /// <summary>
    /// With no arguments at all, help is reported. For ["backup", "--help"] the command is set, one
    /// argument is left, and help becomes true. For ["--host"] neither a command nor help applies,
    /// so the result is "Command missing".
    /// </summary>
    public void ParseCommand<TCommand>(string[] args, IParameters<TCommand> parameters, out bool help) where TCommand : struct
    {
        if (args.Length == 0)
        {
            help = true;
            return;
        }

        bool validCommand = false;
        if (Enum.TryParse(args[0], true, out TCommand command) && parameters.TrySetCommand(command))
        {
            validCommand = true;
            // This trims only the local copy, so the help check below looks at what comes after
            // the command.
            args = args[1..];
        }

        // Help counts only when exactly one argument is left and it is "--help" in any case.
        // "--help --host" is not a help request.
        help = args.Length == 1 && IsOption(args[0], "help");

        if (help || validCommand)
        {
            return;
        }

        // The error depends on the first argument. If it looks like an option, the command was
        // left out. Otherwise it is an unknown command word.
        if (IsOption(args[0]))
        {
            throw new CommandLineException("Command missing");
        }

        throw new CommandLineException(Txt.I($"Invalid command '{args[0]}'"));
    }

    public void ParseOptions(string[] args, IParameters parameters)
    {
        // ToDictionary throws if two options share a name.
        var arguments = ParametersAnalyzer.ExtractOptions(parameters).ToDictionary(x => x.name, x => x.argument);

        for (var i = 0; i < args.Length; i++)
        {
            var arg = args[i];

            var option = ParseOption(arg);

            if (!arguments.TryGetValue(option, out var argument))
            {
                throw new CommandLineException(Txt.I($"Invalid argument '{arg}'"));
            }

            // A flag takes no value and is turned on just by being present. The cast assumes that
            // every flag argument is an Argument<bool>.
            if (argument.IsFlag)
            {
                ((Argument<bool>)argument).Value = true;
                continue;
            }

            // A non-flag option needs at least one value right after it.
            if (!IsValue(args, i + 1))
            {
                throw new CommandLineException(Txt.I($"Argument '{arg}' is missing value"));
            }

            // A list argument takes every following token until the next option. "--database a b
            // --all" sets a and b, and then --all is handled. A single-value argument stops after
            // one value.
            while (IsValue(args, i + 1))
            {
                var value = args[++i];

                if (!argument.TrySet(value))
                {
                    throw new CommandLineException(Txt.I($"'{value}' is not a valid value for argument '{arg}'"));
                }

                if (!argument.IsList)
                {
                    break;
                }
            }
        }

        // This runs after every token has been read, so a required argument may appear anywhere in
        // the list.
        if (arguments.Values.Any(arg => !arg.IsOptional && !arg.HasValue))
        {
            throw new CommandLineException("Argument missing");
        }
    }

    private static bool IsOption(string arg)
    {
        return TryParseOption(arg, out _);
    }

    private static bool IsOption(string arg, string expectedOption)
    {
        return TryParseOption(arg, out var option) && string.Equals(option, expectedOption, StringComparison.InvariantCultureIgnoreCase);
    }

    private static string ParseOption(string arg)
    {
        if (!TryParseOption(arg, out var option))
        {
            throw new CommandLineException(Txt.I($"Bad argument '{arg}'"));
        }

        return option;
    }

    /// <summary>
    /// The option name is whatever follows "--" and is case-sensitive here. "--" on its own gives
    /// an empty name.
    /// </summary>
    private static bool TryParseOption(string arg, out string option)
    {
        if (arg.StartsWith("--", StringComparison.InvariantCulture))
        {
            option = arg[2..];
            return true;
        }

        option = null;
        return false;
    }

    /// <summary>
    /// A value is any token that does not start with "--". This means a value cannot itself begin
    /// with "--".
    /// </summary>
    private static bool IsValue(string[] args, int index)
    {
        return index < args.Length && !IsOption(args[index]);
    }
}
