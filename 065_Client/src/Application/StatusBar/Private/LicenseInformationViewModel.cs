/*
 * Tracks license state for the status bar: whether any server is expired or soft-unlicensed,
 * whether any license is expiring, and a short list of affected server names. Loading and each
 * license-information event recompute these values from the license service. When nothing is
 * wrong, a background task waits until the earliest license end time and then recomputes, so an
 * expiring state appears without a separate event. Two commands open license management for a
 * server the user may manage, preferring problem servers, and fall back to a splash when there is
 * no such server.
 */
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using CA.Core.Extensions.System;
using Client.Common.Cache;
using Client.Common.LicenseHandlingNew;
using Client.Common.LicenseHandlingNew.Private;
using Client.Configuration.Tab;
using Client.Configuration.Server.UserPermission;

namespace Client.Application.StatusBar.Private;

[SingleInstance]
public class LicenseInformationViewModel : ViewModelBase, ILicenseInformationViewModel
{
    private const int MaxDisplayedServerNames = 2;

    private readonly IConfigurationPageService configurationPageService;
    private readonly ILicenseInformationService licenseInformationService;
    private readonly IServerInformationService serverInformationService;
    private readonly ISplashService splashService;
    private readonly ICacheService cacheService;
    /// <summary>
    /// Cancels the pending delayed recheck; it is replaced each time a new delayed recheck starts
    /// and is cancelled and disposed on unload.
    /// </summary>
    private CancellationTokenSource delayedUpdateCts;

    public LicenseInformationViewModel(IConfigurationPageService configurationPageService, ILicenseInformationService licenseInformationService, IServerInformationService serverInformationService, ISplashService splashService, ICacheService cacheService)
    {
        this.configurationPageService = configurationPageService;
        this.licenseInformationService = licenseInformationService;
        this.serverInformationService = serverInformationService;
        this.cacheService = cacheService;
        this.splashService = splashService;

        OpenLicenseManagementCommand = new RelayCommand(OpenLicenseManagement);
        RenewLicensesCommand = new RelayCommand(OpenLicenseManagementForExpiringLicenses);
    }

    public ICommand OpenLicenseManagementCommand { get; }
    public ICommand RenewLicensesCommand { get; }

    public bool HasExpiringLicenses
    {
        get => Get<bool>();
        private set => Set(value);
    }

    public bool HasUnlicensedServers
    {
        get => Get<bool>();
        private set => Set(value);
    }

    public string UnlicensedServerNames
    {
        get => Get<string>();
        private set => Set(value);
    }

    /// <summary>
    /// Neither unlicensed servers nor expiring licenses; a delayed recheck is scheduled only in
    /// this state.
    /// </summary>
    private bool IsFullyLicensed => !HasUnlicensedServers && !HasExpiringLicenses;

    public override void OnLoaded()
    {
        base.OnLoaded();

        // Created before UpdateLicenseInformation runs, because that call may start the delayed
        // recheck, which cancels this source.
        delayedUpdateCts = new CancellationTokenSource();
        licenseInformationService.LicenseInformationChanged += OnLicenseInformationChanged;
        licenseInformationService.LicenseInformationsRemoved += OnLicenseInformationsRemoved;
        UpdateLicenseInformation();
    }

    public override void OnUnloaded()
    {
        licenseInformationService.LicenseInformationChanged -= OnLicenseInformationChanged;
        licenseInformationService.LicenseInformationsRemoved -= OnLicenseInformationsRemoved;
        delayedUpdateCts.Cancel();
        delayedUpdateCts.Dispose();

        base.OnUnloaded();
    }

    private void OnLicenseInformationChanged(object? sender, LicenseInformationChangedEventArgs e)
    {
        UpdateLicenseInformation();
    }

    private void OnLicenseInformationsRemoved(object? sender, EventArgs e)
    {
        UpdateLicenseInformation();
    }

    private void UpdateLicenseInformation()
    {
        var licenseInformation = licenseInformationService.LicenseInformation;

        // Expired and soft-unlicensed licenses both count as unlicensed; expiring ones are
        // reported through a separate flag.
        HasUnlicensedServers = licenseInformation.ExpiredLicenses().Any() || licenseInformation.SoftUnlicensedLicenses().Any();
        HasExpiringLicenses = licenseInformation.ExpiringLicenses().Any();
        UnlicensedServerNames = BuildUnlicensedServerNames();

        if (IsFullyLicensed)
        {
            Log.Debug($"System is fully licensed, and no action is needed.");
            LongRunningTask.Run(DelayedUpdateLicenseInformationAsync).CrashOnFaulted();
        }
    }

    /// <summary>
    /// Collects distinct server IDs from expired and soft-unlicensed licenses, drops servers with
    /// no known or empty name, and shows at most MaxDisplayedServerNames names. Example: four names
    /// A, B, C, D give "A, B +2"; two names give "A, B"; none gives an empty string.
    /// </summary>
    private string BuildUnlicensedServerNames()
    {
        var licenseInformation = licenseInformationService.LicenseInformation;

        var names = licenseInformation.ExpiredLicenses()
            .Concat(licenseInformation.SoftUnlicensedLicenses())
            .Select(l => l.ServerId)
            .Distinct()
            .Select(id => serverInformationService.TryGetServerInformation(id)?.Name)
            .Where(name => !string.IsNullOrEmpty(name))
            .ToList();

        if (names.Count == 0)
        {
            return string.Empty;
        }

        if (names.Count <= MaxDisplayedServerNames)
        {
            return string.Join(", ", names);
        }

        var remaining = names.Count - MaxDisplayedServerNames;
        return $"{string.Join(", ", names.Take(MaxDisplayedServerNames))} +{remaining}";
    }

    /// <summary>
    /// Cancels any earlier pending wait before creating a fresh token source, so only the most
    /// recent recheck stays scheduled.
    /// </summary>
    private async Task DelayedUpdateLicenseInformationAsync()
    {
        await delayedUpdateCts.CancelAsync();
        delayedUpdateCts = new CancellationTokenSource();

        var licensesToCheck = licenseInformationService.GetLicensesWithEndTime();
        if (!licensesToCheck.Any())
        {
            return;
        }

        // Waits until the earliest expiration time, clamped to between one minute and int.MaxValue
        // milliseconds (about 24.8 days). Example: an end time already past or 20 seconds away
        // gives one minute; one 40 days away gives the cap. After the wait, the recheck schedules
        // itself again if the state is still fully licensed.
        var delay = licensesToCheck
            .ExpirationTimes()
            .Min()
            .Subtract(DateTime.UtcNow)
            .Min(TimeSpan.FromMilliseconds(int.MaxValue))
            .Max(TimeSpan.FromMinutes(1));

        Log.Debug($"License expiration warnings will start in {delay}.");

        await Task.Delay(delay, delayedUpdateCts.Token);

        UpdateLicenseInformation();
    }

    private void OpenLicenseManagement()
    {
        // Concatenation order sets the priority: expired, soft-unlicensed, expiring, trial, grace,
        // then resync-grace servers, and the first one the user may manage is chosen. Casting to
        // ServerId? makes an empty result null rather than a default ID.
        var serverIdToManageLicenses = licenseInformationService.LicenseInformation.ExpiredLicenses()
            .Concat(licenseInformationService.LicenseInformation.SoftUnlicensedLicenses())
            .Concat(licenseInformationService.LicenseInformation.ExpiringLicenses())
            .Concat(licenseInformationService.LicenseInformation.TrialLicenses())
            .Concat(licenseInformationService.LicenseInformation.GraceLicenses())
            .Concat(licenseInformationService.LicenseInformation.ResyncGraceLicenses())
            .Select(l => l.ServerId)
            .Distinct()
            .Where(CanManageServer)
            .Cast<ServerId?>()
            .FirstOrDefault();

        if (serverIdToManageLicenses is not null)
        {
            Log.Info("Manage licenses clicked, opening license management.");
            configurationPageService.GoToConfigurationPage(ConfigureItemId.LicenseManagement, serverIdToManageLicenses);
        }
        else
        {
            Log.Info("Manage licenses clicked, opening license splash.");
            splashService.Show();
        }
    }

    private void OpenLicenseManagementForExpiringLicenses()
    {
        // Same selection as OpenLicenseManagement, but limited to servers with expiring licenses.
        var serverIdToManageLicenses = licenseInformationService.LicenseInformation.ExpiringLicenses()
            .Select(l => l.ServerId)
            .Distinct()
            .Where(CanManageServer)
            .Cast<ServerId?>()
            .FirstOrDefault();

        if (serverIdToManageLicenses is not null)
        {
            Log.Info("Renew licenses clicked, opening license management.");
            configurationPageService.GoToConfigurationPage(ConfigureItemId.LicenseManagement, serverIdToManageLicenses);
        }
        else
        {
            Log.Info("Renew licenses clicked, opening license splash.");
            splashService.Show();
        }
    }

    private bool CanManageServer(ServerId serverId)
    {
        // Reads the per-server user permission cache; only users with CanManageSystem are sent to
        // license management for that server.
        return cacheService.GetCache<IUserPermissionCache>(serverId).Permissions.CanManageSystem;
    }
}
