namespace Client.Application.ApplicationShutdown;

/// <summary>
/// Interface for the ApplicationShutdownService.
/// </summary>
internal interface IApplicationShutdownService
{
    /// <summary>
    /// Starts the application shutdown process for a client.
    /// </summary>
    void Start();
}
