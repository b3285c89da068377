/*
 * Checks for system updates, exposes the result, and raises an event when an update is available.
 */
namespace Client.Configuration.Server.Update.SystemUpdateStatus;

public interface ISystemUpdateCheckService
{
    public event EventHandler<NewPribeVoVersionEventArgs> SystemUpdateAvailable;

    bool UpdateAvailable { get; }

    Task CheckForUpdatesIfPossibleAsync(CancellationToken ct);
}
