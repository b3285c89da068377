namespace Client.Application.Help;

/// <summary>
/// Generic interface for help Topic.
/// </summary>
public interface IHelpTopic
{
    /// <summary>
    /// Gets the help topic.
    /// </summary>
    string HelpTopic { get; }
}
