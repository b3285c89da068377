/*
 * Extends the per-server user permission cache with that server's license status. Starting
 * updating subscribes to license flush events for this server, and stopping unsubscribes. Each
 * flush runs the base flush first, then fetches the license status from the licensing facade and
 * stores it on the dispatcher thread. Until the first flush finishes, LicenseStatus holds a new
 * default dto.
 */
namespace Client.Configuration.Server.UserPermission.Private
{
  using System;
  using System.Threading;
  using System.Threading.Tasks;

  using Telvonex.ClientCommunication.Prism;
  using Telvonex.ClientCommunication.Servers;
  using Telvonex.Core.Contracts;
  using Telvonex.Core.Logging;

  using WindowsClientApi.Video.Licensing;

  using ILicensingFacade = WindowsClientApi.Video.Licensing.ILicensingFacade;
  using IUserFacade = WindowsClientApi.Common.UserHandling.IUserFacade;

  /// <summary>
  /// Cache containing permissions for the logged in ACS user.
  /// </summary>
  public class AcsUserPermissionCache : UserPermissionCache, IAcsUserPermissionCache
  {
    private readonly IEventMessenger eventMessenger;
    private readonly Telvonex.Core.Logging.ILog log = Log.Create();
    private readonly ILicensingFacade licensingFacade;
    private readonly ServerId serverId;

    /// <summary>
    /// Initializes a new instance of the <see cref="AcsUserPermissionCache"/> class.
    /// </summary>
    public AcsUserPermissionCache(IEventMessenger eventMessenger, ILicensingFacade licensingFacade, IUserFacade userFacade, ServerId serverId)
                                 : base(eventMessenger, userFacade, serverId)
    {
      this.eventMessenger = eventMessenger;
      this.licensingFacade = licensingFacade;
      this.serverId = serverId;
      // Set here so readers get a non-null status before any flush has completed.
      this.LicenseStatus = new LicenseStatusDto();
    }

    /// <inheritdoc/>
    public LicenseStatusDto LicenseStatus { get; private set; }

    /// <inheritdoc/>
    protected override ILog Logger
    {
      get { return this.log; }
    }

    /// <inheritdoc/>
    protected override void InternalStartUpdating()
    {
      this.Logger.Debug("StartUpdating");

      base.InternalStartUpdating();
      // The filter drops events raised for other servers, so each cache flushes only for its own
      // server id.
      this.eventMessenger.Subscribe<LicenseFlushRequiredEventArgs>(this.HandleFlushRequired, e => e.ServerId == this.serverId);
    }

    /// <inheritdoc/>
    protected override void InternalStopUpdating()
    {
      this.Logger.Debug("StopUpdating");

      base.InternalStopUpdating();
      // Unsubscribes the same handler method passed to Subscribe.
      this.eventMessenger.Unsubscribe<LicenseFlushRequiredEventArgs>(this.HandleFlushRequired);
    }

    /// <inheritdoc/>
    protected override async Task ExecuteFlushTaskAsync(CancellationToken ct)
    {
      this.Logger.Debug("ExecuteFlushTaskAsync");
      // If the base flush throws or is cancelled, the license status fetch is skipped and the
      // previous status stays.
      await base.ExecuteFlushTaskAsync(ct);

      var licenseStatus = await this.licensingFacade.GetLicenseStatusAsync(this.serverId, ct);
      // Requires the continuation after the await to be back on the dispatcher thread before
      // LicenseStatus is replaced.
      Asserter.Requires(this.Dispatcher.CheckAccess());
      this.LicenseStatus = licenseStatus;
    }

    private void HandleFlushRequired(LicenseFlushRequiredEventArgs e)
    {
      this.RequestFlush();
    }
  }
}
