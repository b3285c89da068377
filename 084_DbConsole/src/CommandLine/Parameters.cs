/*
 * The top-level parameter set. It holds the chosen Command, the general connection options (host,
 * port, username, password, no-prompt) and a sub-parameter object for backup or restore.
 * TrySetCommand clears both sub-objects and then creates only the one that matches the command, so
 * at most one of them is non-null. ToString joins the general option strings and the
 * command-specific ones into a single summary line.
 */
using System.Collections;
using DbConsole.CommandLine.Arguments;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Text;

namespace DbConsole.CommandLine;

internal class Parameters : IParameters<Command>, IParameters
{
    /// <summary>
    /// Kept so that TrySetCommand can pass it to the BackupParameters or RestoreParameters it
    /// creates.
    /// </summary>
    private readonly IFileSystemInfoWrapperProviders fileSystemInfoWrapperProviders;

    public Parameters(IFileSystemInfoWrapperProviders fileSystemInfoWrapperProviders)
    {
        this.fileSystemInfoWrapperProviders = fileSystemInfoWrapperProviders;
        Host = StringArgument.Optional;
        Port = UIntArgument.Optional;
        Username = SecretStringArgument.Optional;
        Password = SecretStringArgument.Optional;
        NoPrompt = BoolArgument.Optional;
    }

    public Command Command { get; private set; }

    [Option("host", 100)]
    public Argument<string> Host { get; }

    [Option("port", 101)]
    public Argument<uint> Port { get; }

    [Option("username", 102)]
    public Argument<SecretString> Username { get; }

    [Option("password", 103)]
    public Argument<SecretString> Password { get; }

    [Option("no-prompt", 104)]
    public Argument<bool> NoPrompt { get; }

    public BackupParameters Backup { get; private set; }

    public RestoreParameters Restore { get; private set; }

    /// <summary>
    /// The command is stored even when it is rejected. For None or any other value, both
    /// sub-objects stay null and the method returns false.
    /// </summary>
    public bool TrySetCommand(Command command)
    {
        Command = command;
        Backup = null;
        Restore = null;

        switch (Command)
        {
            case Command.Backup:
                Backup = new BackupParameters(fileSystemInfoWrapperProviders);
                return true;
            case Command.Restore:
                Restore = new RestoreParameters(fileSystemInfoWrapperProviders);
                return true;
            default:
                return false;
        }
    }

    public override string ToString()
    {
        var options = new List<string>();
        options.AddRange(OptionsToString());
        // A missing sub-object adds nothing, so the summary works whether or not a command was
        // set.
        options.AddRange(Backup?.OptionsToString() ?? Array.Empty<string>());
        options.AddRange(Restore?.OptionsToString() ?? Array.Empty<string>());
        var optionsArray = options.ToArray();
        // Null option strings are left out before joining.
        return Txt.I($"{nameof(Command)}: {Command}, ",
            $"Options: [{string.Join(", ", optionsArray.Where(x => x != null))}]");
    }

    public IEnumerable<string> OptionsToString()
    {
        yield return Host.NameAndValueOrDefault();
        yield return Port.NameAndValueOrDefault();
        yield return Username.NameAndValueOrDefault();
        yield return Password.NameAndValueOrDefault();
        yield return NoPrompt.NameAndValueOrDefault();
    }
}
