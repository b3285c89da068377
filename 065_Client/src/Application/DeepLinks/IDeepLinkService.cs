using System.Windows;

namespace Client.Application.DeepLinks;

/// <summary>
/// Defines the interface used to receive deep link events triggered on user browser.
/// </summary>
public interface IDeepLinkService
{
    /// <summary>
    /// Starts to listen for deep link events.
    /// </summary>
    void Start();

    /// <summary>
    /// Stops to listen for deep link events.
    /// </summary>
    void Stop();

    /// <summary>
    /// Changes the message filter for the deep link service.
    /// </summary>
    /// <param name="window">The main window of the service.</param>
    void ChangeMessageFilter(Window window);

    /// <summary>
    /// Adds a deep link message hook to the window.
    /// </summary>
    /// <param name="window">The window to add the hook to.</param>
    void AddDeepLinkMessageHook(Window window);

    /// <summary>
    /// Removes a deep link message hook from the window.
    /// </summary>
    /// <param name="window">The window to remove the hook from.</param>
    void RemoveDeepLinkMessageHook(Window window);

    /// <summary>
    /// Processes deep links from command line arguments and adds them to the queue.
    /// </summary>
    void AddCommandLineDeepLinkToQueue();
}
