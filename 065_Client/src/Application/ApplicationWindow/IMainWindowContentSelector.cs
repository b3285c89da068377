namespace Client.Application.ApplicationWindow;

/// <summary>
/// Exposes methods and properties to the <see cref="MainWindowContentSelector"/> component.
/// </summary>
public interface IMainWindowContentSelector
{
    /// <summary>
    /// Start and Stop bracket the period the selector controls main window content.
    /// </summary>
    void Start();
    void Stop();
}
