namespace Client.Application.Help;

/// <summary>
/// Interface for help command.
/// </summary>
public interface IGlobalHelpCommandSetUp
{
    /// <summary>
    /// Register help command.
    /// </summary>
    void RegisterHelpCommand();
}
