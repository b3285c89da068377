/*
 * Drives the license management settings page for whichever server the selector has chosen. On
 * load it shows the service's current license status, then starts an async chain: a connectivity
 * check, followed by a polling loop only if that check leaves the system online. Each status the
 * loop delivers goes back through Refresh. One CancellationTokenSource, guarded by a lock, is
 * replaced whenever a check or poll starts and is cancelled on unload. License and
 * server-selection events are attached in OnLoaded and detached in OnUnloaded, and events for
 * servers other than the selected one are ignored. LicenseStatusStringBuilder builds the header
 * text.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;

using CA.Core.FeatureToggling;
using CA.Core.Properties;

using Client.Common.LicenseHandling;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;

using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.License.Status;

/// <summary>
/// A configuration page item whose visibility comes from HasAccess; the base class's loaded and
/// unloaded calls own the event subscriptions and the background work.
/// </summary>
public class LicenseManagementViewModel : LicenseConfigurationItemBase
{
    private readonly ILicenseInformationService licenseInformationService;
    private readonly IViewService viewService;
    private readonly IServerInformationService serverInformationService;
    private readonly IDispatcherService dispatcherService;
    /// <summary>
    /// Guards every cancel, dispose and replacement of cts, since resets come from the constructor,
    /// OnLoaded and the event handlers.
    /// </summary>
    private readonly object cancellationTokenSourceLock;
    /// <summary>
    /// Starts as Unknown and is changed only in UpdateSystemConnectivityStatus, where Unknown
    /// alters how the result is handled.
    /// </summary>
    private SystemConnectivityStatus lastKnownConnectivityStatus;

    /// <summary>
    /// Source for the current check or poll; it is null before the first reset and after unload,
    /// and each reset cancels whatever run held the previous token.
    /// </summary>
    private CancellationTokenSource cts;

    public LicenseManagementViewModel(ILicenseInformationService licenseInformationService,
                                      Func<OnlineLicenseControlViewModel> onlineLicenseControlViewModelProvider,
                                      Func<OfflineLicenseControlViewModel> offlineLicenseControlViewModelProvider,
                                      IConfigServerSelectionControlViewModel serverSelectionControlViewModel,
                                      IViewService viewService,
                                      IServerInformationService serverInformationService,
                                      IDispatcherService dispatcherService)
        : base(viewService)
    {
        cancellationTokenSourceLock = new object();
        lastKnownConnectivityStatus = SystemConnectivityStatus.Unknown;
        this.licenseInformationService = licenseInformationService;
        this.viewService = viewService;
        this.serverInformationService = serverInformationService;
        this.dispatcherService = dispatcherService;
        // Each provider is invoked once, so this instance keeps the same online and offline
        // sub-view-models for its lifetime.
        OnlineLicenseControlViewModel = onlineLicenseControlViewModelProvider.Invoke();
        OfflineLicenseControlViewModel = offlineLicenseControlViewModelProvider.Invoke();
        ServerSelectionViewModel = serverSelectionControlViewModel;
        // The selector receives this class's HasAccess as a method group, so it applies the same
        // permission and feature-toggle rule.
        ServerSelectionViewModel.HasPermission = HasAccess;

        // Starts a connectivity check before the page is shown; with no server selected (Empty)
        // nothing starts. The reset in OnLoaded's Update cancels this check if it is still
        // running.
        GetOnlineStatus(serverSelectionControlViewModel.SelectedServerId);
    }

    public override string HelpTopic => "configure-licenses";
    public override string AutomationId => "license_management_config_item";
    public override string TelemetryName => UserInteractionTelemetryResources.LicenseManagement;
    public override string Title => Properties.Resources.Management;
    public override string ToolTip => Properties.Resources.Configuration_LicenseStatus_ToolTip;
    public override ConfigureItemId NavigationId => ConfigureItemId.LicenseManagement;

    public IConfigServerSelectionControlViewModel ServerSelectionViewModel { get => Get<IConfigServerSelectionControlViewModel>(); private set => Set(value); }

    public OnlineLicenseControlViewModel OnlineLicenseControlViewModel { get => Get<OnlineLicenseControlViewModel>(); set => Set(value); }

    public OfflineLicenseControlViewModel OfflineLicenseControlViewModel { get => Get<OfflineLicenseControlViewModel>(); set => Set(value); }

    /// <summary>
    /// Holds the latest connectivity result, and StartLicenseStatusUpdatePollAsync reads it to
    /// decide whether polling begins.
    /// </summary>
    public bool IsSystemOnline { get => Get<bool>(); set => Set(value); }

    /// <summary>
    /// Set true the first time connectivity is confirmed while the status is still Unknown; nothing
    /// in this class sets it back to false.
    /// </summary>
    public bool IsOnlineLicenseManagementEnabled { get => Get<bool>(); set => Set(value); }

    public bool HasInstalledDevices { get => Get<bool>(); set => Set(value); }

    public bool IsUserActionNeeded { get => Get<bool>(); set => Set(value); }

    public string LicenseStatusHeader { get => Get<string>(); set => Set(value); }

    public string RegistrationHelpText { get => Get<string>(); set => Set(value); }

    public bool ShowRegistrationHelpText { get => Get<bool>(); set => Set(value); }

    public bool IsRegistrationNeeded { get => Get<bool>(); set => Set(value); }

    public string TotalNumberOfDevicesText { get => Get<string>(); set => Set(value); }

    public bool ShowLicensedDevices { get => Get<bool>(); set => Set(value); }

    public string NumberOfLicensedText { get => Get<string>(); set => Set(value); }

    public bool ShowUnlicensedDevices { get => Get<bool>(); set => Set(value); }

    public string NumberOfUnlicensedText { get => Get<string>(); set => Set(value); }

    public bool ShowUnlicensed { get => Get<bool>(); set => Set(value); }

    public override bool HasAccess(TotalUserPermissionsDto permissions)
    {
        // The page is hidden whenever the ACSP development toggle is on, whatever the permissions
        // are.
        return base.HasAccess(permissions) && DevelopmentFeatures.ACSP is false;
    }

    public override void OnLoaded()
    {
        base.OnLoaded();
        Log.Debug("Loaded");

        // Update runs before the handlers are attached, so the first refresh comes from the direct
        // read and not from an event.
        Update();
        licenseInformationService.LicenseStatusRemoved += OnLicenseStatusRemoved;
        licenseInformationService.LicenseStatusChanged += OnLicenseStatusChanged;
        ServerSelectionViewModel.ServerSelectionChanged += OnSelectedServerChanged;
    }

    public override void OnUnloaded()
    {
        base.OnUnloaded();
        // Cancelling first stops any check or poll from updating this view model after it leaves
        // the screen; the handlers are then detached to match OnLoaded.
        RemoveCancellationTokenSource();
        licenseInformationService.LicenseStatusRemoved -= OnLicenseStatusRemoved;
        licenseInformationService.LicenseStatusChanged -= OnLicenseStatusChanged;
        ServerSelectionViewModel.ServerSelectionChanged -= OnSelectedServerChanged;
    }

    /// <summary>
    /// Shows the cached status for the selected server at once, then swaps in a new token and
    /// starts the check-then-poll chain without awaiting it.
    /// </summary>
    private void Update()
    {
        var license = licenseInformationService.GetLicenseStatus(ServerSelectionViewModel.SelectedServerId);
        Refresh(license);

        var cancellationToken = ResetCancellationTokenSource();
        // The task is not awaited; CrashOnFaulted is attached instead, and cancellation is handled
        // inside the async methods.
        StartLicenseStatusUpdatePollAsync(ServerSelectionViewModel.SelectedServerId, cancellationToken).CrashOnFaulted();
    }

    private void RemoveCancellationTokenSource()
    {
        // Leaves cts null, so a second call finds nothing to cancel or dispose.
        lock (cancellationTokenSourceLock)
        {
            Log.Debug("Cancelling and removing token source");
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }
    }

    private CancellationToken ResetCancellationTokenSource()
    {
        lock (cancellationTokenSourceLock)
        {
            Log.Debug("Cancelling and initializing token source");
            // Cancel comes before Dispose so the run holding the old token sees the cancellation;
            // the returned token belongs only to the new source.
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
            return cts.Token;
        }
    }

    private void Refresh(LicenseStatus license)
    {
        // With no status only HasInstalledDevices is cleared; every other display property keeps
        // its previous value.
        if (license == null)
        {
            HasInstalledDevices = false;
            return;
        }

        OnlineLicenseControlViewModel.Refresh(license);
        OfflineLicenseControlViewModel.Refresh(license);

        // This must be set before the next two flags and the header text, because all of them read
        // IsRegistrationNeeded.
        IsRegistrationNeeded = IsUnregisteredNvrOrUpgrade(license);

        IsUserActionNeeded = !license.IsFullyLicensed || IsRegistrationNeeded;
        // Example: a fully licensed but unregistered NVR gives user action needed true and
        // ShowUnlicensed false, while a registered system missing licenses gives true for both.
        ShowUnlicensed = !license.IsFullyLicensed && !IsRegistrationNeeded;

        LicenseStatusHeader = GetLicenseNeedsStatusText(license);

        SetRegistrationHelpText(license);

        TotalNumberOfDevicesText = Properties.Resources.ManageLicenseDialogViewModel_Total_Number_Of_Devices
                                                     .FormatUI(license.NumberOfDevices);

        NumberOfLicensedText = GetNumberOfLicensedDevicesText(license);

        NumberOfUnlicensedText = GetNumberOfUnlicensedDevicesText(license);

        HasInstalledDevices = license.NumberOfDevices > 0;

        // The split counts appear only while partly licensed: 5 devices with 3 licensed and 2
        // unlicensed show both lines, and a fully licensed system shows neither, only the total.
        ShowLicensedDevices = license.NumberOfLicensedDevices > 0 && !license.IsFullyLicensed;

        ShowUnlicensedDevices = license.NumberOfUnlicensedDevices > 0 && !license.IsFullyLicensed;
    }

    private void OnSelectedServerChanged(object sender, ServerSelectionChangedEventArgs e)
    {
        Log.Debug("Server selection changed...");

        // With no server selected, the display stays as it is and nothing starts.
        if (ServerSelectionViewModel.SelectedServerId == ServerId.Empty)
        {
            return;
        }

        // A server without a connection is marked as having no devices and as offline, and a
        // warning is shown. Update is skipped, so no read or poll starts for it.
        if (!serverInformationService.IsConnected(ServerSelectionViewModel.SelectedServerId))
        {
            HasInstalledDevices = false;
            UpdateSystemConnectivityStatus(hasInternetConnectivity: false);
            // The message box goes through the dispatcher onto the UI thread, with the
            // application's main window as its owner.
            dispatcherService.DispatchOnUIThread(() =>
            {
                viewService.ShowMessageBoxWithTelemetry(
                    System.Windows.Application.Current.MainWindow,
                    Properties.Resources.FailedToRetrieveLicenseStatus,
                    Title,
                    System.Windows.MessageBoxButton.OK,
                    System.Windows.MessageBoxImage.Warning,
                    UserInteractionTelemetryResources.FailedToRetrieveLicenseStatus);
            });
            return;
        }

        Update();
    }

    private void GetOnlineStatus(ServerId serverId)
    {
        if (serverId == ServerId.Empty)
        {
            return;
        }

        // Resetting the source also cancels a poll started by Update, so afterwards only this
        // connectivity check runs until Update is called again.
        var cancellationToken = ResetCancellationTokenSource();
        GetOnlineStatusAsync(serverId, cancellationToken).CrashOnFaulted();
    }

    /// <summary>
    /// Polling starts only if IsSystemOnline is true once the check has finished; a failed or
    /// cancelled check sets it false and ends the chain here.
    /// </summary>
    private async Task StartLicenseStatusUpdatePollAsync(ServerId serverId, CancellationToken ct)
    {
        Log.Debug("Start License Status polling...");
        if (serverId == ServerId.Empty)
        {
            return;
        }

        await GetOnlineStatusAsync(serverId, ct);
        if (IsSystemOnline is false)
        {
            return;
        }

        // Refresh is wrapped in a Results object for the poll and passed along with
        // OnLicenseStatusUpdateError.
        var result = new Results<LicenseStatus>(Refresh);

        try
        {
            // Cancellation here comes from a token reset or from unload, so it ends the poll
            // quietly instead of faulting the task.
            await licenseInformationService.StartLicenseStatusUpdatePollAsync(serverId, result, OnLicenseStatusUpdateError, ct);
        }
        catch (OperationCanceledException)
        {
            // Ignore cancellation.
        }
    }

    private void OnLicenseStatusRemoved(object sender, Telvonex.Core.Threading.EventArgs<ServerId> e)
    {
        Log.Debug("License status removed.");

        // Removal events for other servers are ignored.
        if (e.Data != ServerSelectionViewModel.SelectedServerId)
        {
            return;
        }

        HasInstalledDevices = false;

        // Only the connectivity check restarts here; there is no new status read or poll.
        GetOnlineStatus(ServerSelectionViewModel.SelectedServerId);
    }

    private void OnLicenseStatusChanged(object sender, Telvonex.Core.Threading.EventArgs<LicenseStatus> e)
    {
        Log.Debug("License status changed.");

        LicenseStatus newLicenseStatus = e.Data;

        // Statuses for servers other than the selected one are ignored.
        if (newLicenseStatus.ServerId != ServerSelectionViewModel.SelectedServerId)
        {
            return;
        }

        Refresh(newLicenseStatus);

        // The pushed status is shown directly, then connectivity is checked again; that check's
        // token reset also cancels any running poll.
        GetOnlineStatus(ServerSelectionViewModel.SelectedServerId);
    }

    /// <summary>
    /// True only for an unregistered system that is an NVR or an upgrade; by this rule an
    /// unregistered plain install needs no registration.
    /// </summary>
    private static bool IsUnregisteredNvrOrUpgrade(LicenseStatus license) => license.LicenseMode == LicenseMode.Unregistered &&
                                                                            (license.IsNvr || license.IsUpgraded);

    private void SetRegistrationHelpText(LicenseStatus license)
    {
        // Visibility uses the same condition as IsUnregisteredNvrOrUpgrade, but the text below is
        // chosen from the flags alone. A registered upgrade still gets the upgrade text while it
        // stays hidden, and the upgrade text wins when both flags are set.
        ShowRegistrationHelpText = (license.IsUpgraded || license.IsNvr) && license.LicenseMode == LicenseMode.Unregistered;

        if (license.IsUpgraded)
        {
            RegistrationHelpText = Properties.Resources.ManageLicenseDialogViewModel_Register_Upgrade_Help_Text;
            return;
        }

        if (license.IsNvr)
        {
            RegistrationHelpText = Properties.Resources.ManageLicenseDialogViewModel_Register_Nvr_Help_Text;
            return;
        }

        RegistrationHelpText = string.Empty;
    }

    /// <summary>
    /// A completed check is applied only if serverId is still the selected server, so a late answer
    /// for an earlier selection is dropped. The cancellation and failure branches mark the system
    /// offline without that comparison.
    /// </summary>
    private async Task GetOnlineStatusAsync(ServerId serverId, CancellationToken ct)
    {
        try
        {
            Log.Debug("Checking if the server can contact the License System...");
            var hasInternetConnectivity = await licenseInformationService.CanContactLicenseSystemAsync(serverId, ct);
            Log.Debug($"The server {(hasInternetConnectivity ? "can" : "cannot")} contact the License System.");

            if (serverId == ServerSelectionViewModel.SelectedServerId)
            {
                UpdateSystemConnectivityStatus(hasInternetConnectivity);
            }
        }
        catch (OperationCanceledException exception)
        {
            Log.Warn("The server online check was canceled. Consider system as offline: {0}", exception);
            UpdateSystemConnectivityStatus(hasInternetConnectivity: false);
        }
        catch (Exception exception) when (exception.IsNotFatal())
        {
            Log.Warn("The server online check failed. Consider system as offline: {0}", exception);
            UpdateSystemConnectivityStatus(hasInternetConnectivity: false);
        }
    }

    private static string GetNumberOfUnlicensedDevicesText(LicenseStatus license)
    {
        // More than one device picks the plural template; both 1 and 0 use the singular one.
        if (license.NumberOfUnlicensedDevices > 1)
        {
            return Properties.Resources.ManageLicenseDialogViewModel_Number_Of_Unlicensed_Devices_Plural
                             .FormatUI(license.NumberOfUnlicensedDevices);
        }
        else
        {
            return Properties.Resources.ManageLicenseDialogViewModel_Number_Of_Unlicensed_Devices_Singular
                             .FormatUI(license.NumberOfUnlicensedDevices);
        }
    }

    private static string GetNumberOfLicensedDevicesText(LicenseStatus license)
    {
        // Same rule as the unlicensed text: counts above 1 are plural, and 0 or 1 are singular.
        if (license.NumberOfLicensedDevices > 1)
        {
            return Properties.Resources.ManageLicenseDialogViewModel_Number_Of_Licensed_Devices_Plural
                             .FormatUI(license.NumberOfLicensedDevices);
        }
        else
        {
            return Properties.Resources.ManageLicenseDialogViewModel_Number_Of_Licensed_Devices_Singular
                             .FormatUI(license.NumberOfLicensedDevices);
        }
    }

    private string GetLicenseNeedsStatusText(LicenseStatus license) =>
        LicenseStatusStringBuilder.LicenseNeedsStatusText(license.IsFullyLicensed,
                                                          IsRegistrationNeeded,
                                                          license.NumberOfCoreLicensesNeeded,
                                                          license.NumberOfUniversalLicensesNeeded);

    /// <summary>
    /// Example from Unknown: false sets IsSystemOnline false and keeps the status Unknown, so a
    /// later true still enables online management. True enables it, records the status through
    /// SystemConnectivityHelper and sets IsSystemOnline true. Once the status is not Unknown, each
    /// call just records it and copies the flag.
    /// </summary>
    private void UpdateSystemConnectivityStatus(bool hasInternetConnectivity)
    {
        if (lastKnownConnectivityStatus == SystemConnectivityStatus.Unknown && hasInternetConnectivity == false)
        {
            IsSystemOnline = false;
            return;
        }

        if (lastKnownConnectivityStatus == SystemConnectivityStatus.Unknown && hasInternetConnectivity)
        {
            IsOnlineLicenseManagementEnabled = true;
        }

        lastKnownConnectivityStatus = SystemConnectivityHelper.ToConnectivityStatus(hasInternetConnectivity);
        IsSystemOnline = hasInternetConnectivity;
    }
}

/// <summary>
/// The header text has a fixed priority: registration needed first, then fully licensed, then a
/// count of the licenses needed.
/// </summary>
internal static class LicenseStatusStringBuilder
{
    public static string LicenseNeedsStatusText(bool isFullyLicensed,
                                                  bool isRegistrationNeeded,
                                                  int numberOfCoreNeeded,
                                                  int numberOfUniversalNeeded)
    {
        if (isRegistrationNeeded)
        {
            return Properties.Resources.LicenseStatusString_SystemRegistrationNeeded;
        }

        if (isFullyLicensed)
        {
            return Properties.Resources.LicenseStatusString_AllDevicesLicensed;
        }

        // Core and universal needs are summed into one count. For example, 2 core and 1 universal
        // give 3 with the plural template, and 1 and 0 give 1 with the singular one; a total of 0
        // also uses the singular.
        var numberLicensesNeeded = numberOfCoreNeeded + numberOfUniversalNeeded;
        string numberLicensesNeededTemplate = numberLicensesNeeded > 1
                                              ? Properties.Resources.LicenseStatusStringBuilder_LicenseNeedsStatusText_Plural
                                              : Properties.Resources.LicenseStatusStringBuilder_LicenseNeedsStatusText_Singular;

        return string.Format(CultureInfo.CurrentCulture, numberLicensesNeededTemplate, numberLicensesNeeded);
    }
}
