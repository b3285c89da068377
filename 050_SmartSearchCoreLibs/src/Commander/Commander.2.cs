/*
 * Defines the commands the tool accepts and the contract that turns arguments into a Command and
 * runs it for an exit code.
 */
namespace SmartSearchCore.Libs.Commander
{
    public enum Command
    {
        Unknown,
        Install,
        Uninstall,
        Start,
        Stop,
        Status,
        Backup,
        GenerateConfigurationSheetContent
    }

    public interface ICommander
    {
        Command Parse(string[] args);

        int Run(Command command, string[] args);
    }
}
