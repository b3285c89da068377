namespace Client.Application.DeepLinks;

/// <summary>
/// Interface for DeepLinkActionService.
/// </summary>
public interface IDeepLinkActionService
{
    /// <summary>
    /// Starts the service.
    /// </summary>
    void Start();

    /// <summary>
    /// Stops the service.
    /// </summary>
    void Stop();
}
