/*
 * Keeps a status-bar flag that is true when any license from the license status service has
 * expired or is expiring, and exposes a command that opens license management or a splash. On load
 * it subscribes to license changes and recomputes the flag; on unload it unsubscribes and cancels
 * any pending wait. When no license needs attention, it starts a background wait until the
 * earliest expiration time and then recomputes, so the flag turns on without a change event.
 * OnLoaded must run first, because it creates the token source.
 */
#nullable enable
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using CA.Core.Extensions.System;
using Permissions = Client.Configuration.Server.UserPermission;
using Client.Common.Cache;
using Client.Common.LicenseHandlingNew;
using Client.Common.LicenseHandlingNew.Private;
using Client.Configuration.Tab;
using JetBrains.Annotations;

namespace Client.Application.StatusBar.Private;

[SingleInstance]
public class NewLicenseStatusViewModel : ViewModelBase, INewLicenseStatusViewModel
{
    private readonly IConfigurationPageService configurationPageService;
    private readonly ILicenseStatusService licenseStatusService;
    private readonly ISplashService splashService;
    private readonly ICacheService cacheService;
    private CancellationTokenSource? delayedUpdateCts;

    public NewLicenseStatusViewModel([NotNull] IConfigurationPageService configurationPageService, [NotNull] ILicenseStatusService licenseStatusService, [NotNull] ISplashService splashService, [NotNull] ICacheService cacheService)
    {
        this.configurationPageService = configurationPageService;
        this.licenseStatusService = licenseStatusService;
        this.cacheService = cacheService;
        this.splashService = splashService;

        OpenLicenseManagementCommand = new RelayCommand(OpenLicenseManagement);
    }

    public ICommand OpenLicenseManagementCommand { get; }

    public bool LicenseManagementNeeded
    {
        get => Get<bool>();
        set => Set(value);
    }

    public override void OnLoaded()
    {
        base.OnLoaded();

        // Created before subscribing and updating, because UpdateLicenseInformation may start the
        // delayed task, which cancels and replaces this source.
        delayedUpdateCts = new CancellationTokenSource();

        licenseStatusService.LicenseInformationChanged += OnLicenseInformationChanged;

        UpdateLicenseInformation();
    }

    public override void OnUnloaded()
    {
        licenseStatusService.LicenseInformationChanged -= OnLicenseInformationChanged;

        // Cancels a pending Task.Delay, so that delay ends with cancellation instead of going on
        // to UpdateLicenseInformation.
        delayedUpdateCts!.Cancel();
        delayedUpdateCts.Dispose();

        base.OnUnloaded();
    }

    private void OnLicenseInformationChanged(object? sender, EventArgs<LicenseInformation> e)
    {
        UpdateLicenseInformation();
    }

    private void UpdateLicenseInformation()
    {
        LicenseManagementNeeded = LicenseInformationHelper.ExpiredLicenses(licenseStatusService.LicenseInformation).Any() || LicenseInformationHelper.ExpiringLicenses(licenseStatusService.LicenseInformation).Any();

        if (!LicenseManagementNeeded)
        {
            Log.Debug($"System is fully licensed, and no action is needed.");
            LongRunningTask.Run(DeplayedUpdateLicenseInformationAsync).FailOnFaulted();
        }
    }

    private async Task DeplayedUpdateLicenseInformationAsync()
    {
        // Cancels any earlier wait so only the latest schedule stays active, for example when a
        // change event arrives while a wait is pending.
        delayedUpdateCts!.Cancel();
        delayedUpdateCts = new CancellationTokenSource();

        var expiringLicenses = licenseStatusService.LicenseInformation.Where(l => l.EndTime.HasValue);

        if (!expiringLicenses.Any())
        {
            return;
        }

        // Earliest expiration minus now, capped at Int32.MaxValue milliseconds (about 24.8 days),
        // the largest delay Task.Delay accepts. A longer wait recomputes at the cap and, if
        // nothing needs attention yet, schedules again.
        var waitTime = LicenseInformationHelper.ExpirationTimes(expiringLicenses).Min().Subtract(DateTime.UtcNow).Min(TimeSpan.FromMilliseconds(Int32.MaxValue));

        Log.Debug($"License expiration warnings will start in {waitTime}.");

        await Task.Delay(waitTime, delayedUpdateCts.Token);

        UpdateLicenseInformation();
    }
        
    private void OpenLicenseManagement()
    {
        // Only licenses on servers where the cached user permissions allow managing the system
        // count. An expired license on a server the user cannot manage leads to the splash
        // instead.
        var hasExpired = LicenseInformationHelper.ExpiredLicenses(licenseStatusService.LicenseInformation).Any(l => CanManageServer(l.ServerId));
        var hasExpiring = LicenseInformationHelper.ExpiringLicenses(licenseStatusService.LicenseInformation).Any(l => CanManageServer(l.ServerId));

        if (hasExpired || hasExpiring)
        {
            Log.Info("Manage licenses clicked, opening license management.");
            configurationPageService.GoToConfigurationPage(ConfigureItemId.LicenseManagement);
        }
        else
        {
            Log.Info("Manage licenses clicked, opening license splash.");
            splashService.Show();
        }
    }

    private bool CanManageServer(Telvonex.ClientCommunication.Servers.ServerId serverId)
    {
        return cacheService.GetCache<Client.Configuration.Server.UserPermission.IUserPermissionCache>(serverId).Permissions.CanManageSystem;
    }
}
