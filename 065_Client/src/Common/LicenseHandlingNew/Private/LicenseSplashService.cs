/*
 * Shows a license splash screen when a server's license information changes into a state that
 * needs attention. While any cached license is Unlicensed or SoftUnlicensed, it shows the splash
 * again every hour. It reacts to LicenseInformationChanged, subscribed in Start. ActionNeeded
 * reports expired and soft-unlicensed states to every user, but expiring, trial and grace states
 * only when the per-server permission cache grants system management. Start and Stop do nothing
 * unless the ACSP development flag is on.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using CA.Core.FeatureToggling;
using Client.Common.Cache;
using Client.Configuration.Server.UserPermission;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;

namespace Client.Common.LicenseHandlingNew.Private;

/// <summary>
/// Responsible for handling the UI of licenses and the displaying of the License UI.
/// </summary>
[SingleInstance]
internal class LicenseSplashService : ILicenseSplashService
{
    private readonly ILicenseInformationService licenseInformationService;
    private readonly ISplashService splashService;
    private readonly ICacheService cacheService;

    /// <summary>
    /// Cancels the current nagging loop; a new source replaces it each time nagging starts.
    /// </summary>
    private CancellationTokenSource? resyncCts;
    /// <summary>
    /// Wait between repeated splash displays while nagging is active.
    /// </summary>
    public static readonly TimeSpan NaggingDelayTimeSpan = TimeSpan.FromHours(1);

    /// <summary>
    /// Initializes a new instance of the <see cref="LicenseSplashService"/> class.
    /// </summary>
    /// <param name="licenseInformationService"></param>
    /// <param name="splashService"></param>
    /// <param name="cacheService"></param>
    public LicenseSplashService(ILicenseInformationService licenseInformationService, ISplashService splashService, ICacheService cacheService)
    {
        this.licenseInformationService = licenseInformationService;
        this.splashService = splashService;
        this.cacheService = cacheService;
    }

    /// <inheritdoc/>
    public void Start()
    {
        if (!DevelopmentFeatures.ACSP)
        {
            return;
        }

        this.resyncCts = new CancellationTokenSource();
        this.licenseInformationService.LicenseInformationChanged += OnLicenseInformationChanged;
    }

    /// <inheritdoc/>
    public void Stop()
    {
        if (!DevelopmentFeatures.ACSP)
        {
            return;
        }

        this.licenseInformationService.LicenseInformationChanged -= OnLicenseInformationChanged;
        this.resyncCts!.Cancel();
        this.resyncCts.Dispose();
    }

    private void OnLicenseInformationChanged(object? sender, LicenseInformationChangedEventArgs e)
    {
        Log.Info("License information changed, checking if the license splash should display...");
        // Returns early when warnings are switched off by flag, when no action is needed, when a
        // splash is already open, or when the new value equals the old one.
        if (DevelopmentFeatures.IgnoreLicenseWarnings || !ActionNeeded(e.NewValue) || this.splashService.IsSplashOpen || e.NewValue.Equals(e.OldValue))
        {
            return;
        }

        Log.Info("License information changed to a state that prompts the license splash, displaying...");
        // The splash is shown on a thread pool task, not on the thread that raised the event.
        Task.Run(this.splashService.Show).CrashOnFaulted();
        // Nagging needs at least one cached license, on any server, that is Unlicensed or
        // SoftUnlicensed. Expiring, trial and grace states show the splash only once per change.
        if (!ShouldBeNagging())
        {
            return;
        }

        LongRunningTask.Run(StartNaggingAsync).CrashOnFaulted();
    }

    private bool ActionNeeded(LicenseInformation licenseInformation)
    {
        if (licenseInformation.IsExpired())
        {
            Log.Info("Action needed (expired)");
            return true;
        }

        if (licenseInformation.IsSoftUnlicensed())
        {
            Log.Info("Action needed (unlicensed, upgrade restricted)");
            return true;
        }

        // Warnings that do not yet block use are shown only to users who may manage the server; a
        // missing permission cache counts as no permission.
        var hasSystemViewPermission = this.CanManageServer(licenseInformation.ServerId);
        if (hasSystemViewPermission)
        {
            if (licenseInformation.IsExpiring())
            {
                Log.Info("Action needed (about to expire)");
                return true;
            }

            // Reached only when IsExpiring is false. Example: a Trial license ending in 30 days
            // logs "about to expire" above, while one ending in 90 days falls through to this
            // switch and logs "in trial".
            switch (licenseInformation.LicenseStatus)
            {
                case LicenseStatus.Trial:
                case LicenseStatus.LicenseGrace:
                case LicenseStatus.ResyncGrace:
                    Log.Info($"Action needed ({(licenseInformation.LicenseStatus switch { LicenseStatus.LicenseGrace => "in grace", LicenseStatus.Trial => "in trial", _ => "in resync grace" })})");
                    return true;
            }
        }

        return false;
    }

    private bool CanManageServer(ServerId serverId)
    {
        var userPermissionCache = this.cacheService.TryGetCache<IUserPermissionCache>(serverId);
        if (userPermissionCache != null)
        {
            return userPermissionCache.Permissions.CanManageSystem;
        }

        Log.Info($"Found no user permissions cache for server {serverId}");
        return false;
    }

    private async Task StartNaggingAsync()
    {
        // Cancelling the previous source makes that loop's pending delay throw, so the earlier
        // loop exits and each new change restarts the one-hour countdown.
        await (resyncCts?.CancelAsync() ?? Task.CompletedTask);
        resyncCts = new CancellationTokenSource();
        Log.Debug("Start license splash nagging.");
        await Log.Context(async () =>
        {
            while (true)
            {
                try
                {
                    await WaitForNaggingDelayAsync(resyncCts.Token);
                }
                catch (TaskCanceledException)
                {
                    Log.Debug("Ongoing license splash nagging cancelled.");
                    break;
                }

                // Checked again after each delay, so the loop ends once no license is Unlicensed
                // or SoftUnlicensed any more.
                if (!ShouldBeNagging())
                {
                    return;
                }

                // Called directly rather than through Task.Run, and without the IsSplashOpen check
                // used for the first display.
                this.splashService.Show();
            }
        });
    }

    private bool ShouldBeNagging()
    {
        return licenseInformationService.LicenseInformation.ExpiredLicenses().Any() || licenseInformationService.LicenseInformation.SoftUnlicensedLicenses().Any();
    }

    private static async Task WaitForNaggingDelayAsync(CancellationToken cancellationToken)
    {
        Log.Debug("Nagging delay started, next license splash will be shown in: {0}", NaggingDelayTimeSpan);
        await Task.Delay(NaggingDelayTimeSpan, cancellationToken);
    }
}
