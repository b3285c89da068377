/*
 * Checks a server for a newer system version, either unconditionally or only when needed. It
 * reports available updates and each completed check through events, and UpdateAvailable tells
 * whether an update is available.
 */
namespace Client.Configuration.ConnectedServices.PribeVoUpdate
{
  using System;
  using System.Threading;
  using System.Threading.Tasks;

  using Telvonex.ClientCommunication.Servers;

  public interface ISystemUpdateCheckService
  {
    event EventHandler<NewPribeVoVersionEventArgs> SystemUpdateAvailable;

    event EventHandler<SystemUpdateCheckPerformedEventArgs> UpgradeCheckPerformed;

    bool UpdateAvailable { get; }

    Task<bool> CheckForUpdatesAsync(ServerId serverId, CancellationToken ct);

    Task CheckForUpdatesIfNeededAsync(ServerId serverId, CancellationToken ct);
  }
}
