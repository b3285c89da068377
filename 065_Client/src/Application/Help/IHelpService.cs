using System.Windows;

namespace Client.Application.Help;

/// <summary>
/// Interface for help service.
/// </summary>
public interface IHelpService
{
    /// <summary>
    /// Shows Help topic for input string.
    /// </summary>
    /// <param name="topic">The topic.</param>
    /// <param name="owner">The owner <see cref="Window"/> for the Help window.</param>
    void ShowHelpTopic(string topic, Window? owner = null);
}
