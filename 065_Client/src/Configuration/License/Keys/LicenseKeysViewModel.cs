/*
 * Shows the license keys of the selected server and a summary of their counts, and keeps both
 * current while the view is loaded. OnLoaded fetches the current status, subscribes to the license
 * service's change and removal events and to server-selection changes, and starts a poll.
 * OnUnloaded undoes all of this. Every source of new status (the first fetch, change events and
 * poll results) goes through Refresh. The cts field is shared by both places that start a poll,
 * and it is replaced each time one starts, so the previous poll's token is cancelled first.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Client.Common;
using Client.Common.LicenseHandling;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.ServerSelection;
using Client.Properties;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using CA.Core.FeatureToggling;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using System.Globalization;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Configuration.Tab;

namespace Client.Configuration.License.Keys
{
    /// <summary>
    /// View model for <see cref="LicenseKeysView"/>
    /// </summary>
    public class LicenseKeysViewModel : LicenseConfigurationItemBase
    {
        private readonly ILicenseInformationService licenseInformationService;
        private readonly IViewService viewService;
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Belongs to the currently running poll. It is null before the first load and after
        /// unload.
        /// </summary>
        private CancellationTokenSource cts;

        /// <summary>
        /// Creates an instance of <see cref="LicenseKeysViewModel"/>
        /// </summary>
        /// <param name="licenseInformationService">The service used for retrieving license information</param>
        /// <param name="serverSelectionViewModel">The server selection view model</param>
        /// <param name="dispatcherService">The dispatcher service for thread invocation</param>
        /// <param name="viewService">The service used for displaying messages and dialogs</param>
        public LicenseKeysViewModel(ILicenseInformationService licenseInformationService, IConfigServerSelectionControlViewModel serverSelectionViewModel, IDispatcherService dispatcherService, IViewService viewService)
            : base(viewService)
        {
            this.licenseInformationService = licenseInformationService;
            this.viewService = viewService;
            this.dispatcherService = dispatcherService;
            // The collection is created here once and then only cleared and refilled, so the view
            // always binds to the same instance.
            Licenses = new ConcurrentObservableCollection<LicenseViewModel>();
            ServerSelectionViewModel = serverSelectionViewModel;
            // Passes this type's HasAccess override to the selector as a method group, so the
            // selector applies the same ACSP-aware check.
            ServerSelectionViewModel.HasPermission = HasAccess;
        }

        /// <inheritdoc />
        public override string HelpTopic => "configure-licenses";

        /// <inheritdoc />
        public override string AutomationId => "license_keys_config_item";

        /// <inheritdoc />
        public override string TelemetryName => UserInteractionTelemetryResources.LicenseKeys;

        /// <summary>
        /// Gets or sets the active server selection
        /// </summary>
        public IConfigServerSelectionControlViewModel ServerSelectionViewModel
        {
            get => Get<IConfigServerSelectionControlViewModel>();
            private set => Set(value);
        }

        /// <summary>
        /// Gets or sets the licenses to present
        /// </summary>
        public IConcurrentObservableCollection<LicenseViewModel> Licenses
        {
            get => Get<IConcurrentObservableCollection<LicenseViewModel>>();
            private set => Set(value);
        }

        /// <summary>
        /// Gets or sets a summary text on the current licenses
        /// </summary>
        public string LicenseSummaryText
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Gets the title of the viewmodel
        /// </summary>
        public override string Title => Resources.LicenseKeysViewModel_Title;

        /// <summary>
        /// Gets the instructural text for the tab
        /// </summary>
        public override string ToolTip => Resources.Configuration_LicenseKeys_ToolTip;

        public override ConfigureItemId NavigationId => ConfigureItemId.LicenseKeys;

        /// <summary>
        /// Returns <see langword="true"/> if the base permissions grant access and the ACSP development feature is off, otherwise <see langword="false"/>
        /// </summary>
        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            // Access needs both the base permission check to pass and the ACSP development feature
            // to be off.
            return base.HasAccess(permissions) && !DevelopmentFeatures.ACSP;
        }

        /// <inheritdoc />
        public override void OnLoaded()
        {
            base.OnLoaded();

            // Fills the view at once from whatever status the service already holds for the
            // selected server, before any poll result arrives.
            Refresh(licenseInformationService.GetLicenseStatus(ServerSelectionViewModel.SelectedServerId));

            licenseInformationService.LicenseStatusRemoved += OnLicenseStatusRemoved;
            licenseInformationService.LicenseStatusChanged += OnLicenseStatusChanged;
            ServerSelectionViewModel.ServerSelectionChanged += OnSelectedServerChanged;

            // Must run before cts.Token is read on the next line, because cts is null on first
            // load and after an unload.
            TokenDisposalAndInitialization();
            StartLicenseStatusUpdatePollAsync(ServerSelectionViewModel.SelectedServerId, cts.Token).CrashOnFaulted();
        }

        /// <inheritdoc />
        public override void OnUnloaded()
        {
            base.OnUnloaded();
            licenseInformationService.LicenseStatusRemoved -= OnLicenseStatusRemoved;
            licenseInformationService.LicenseStatusChanged -= OnLicenseStatusChanged;
            ServerSelectionViewModel.ServerSelectionChanged -= OnSelectedServerChanged;
            // Cancelling makes the running poll end with OperationCanceledException, which the
            // poll method swallows.
            cts?.Cancel();
            cts?.Dispose();
            // Setting cts to null lets a later OnLoaded start from a clean state.
            cts = null;
        }

        private void Refresh(LicenseStatus license)
        {
            if (license == null)
            {
                // A null status means there is nothing to show, so the list is emptied.
                Licenses.Clear();
                return;
            }
        
            LicenseSummaryText = GetSummary(license);
            // Clearing before adding replaces the list fully, so licenses that were dropped from
            // the status do not linger.
            Licenses.Clear();
            foreach (var l in license.Licenses)
            {
                Licenses.Add(l);
            }
        }

        private static string GetSummary(LicenseStatus license)
        {
            var sb = new StringBuilder();

            // Blocked licenses are left out of every count in the summary.
            var validLicenses = license.Licenses.Where(l => !l.IsBlocked).ToList();

            // The counts are summed as long. For example, two unblocked licenses with 5 and 3
            // cores and no universals give coreLicenses = 8 and universalLicenses = 0.
            long coreLicenses = validLicenses.Sum(l => l.Cores);
            long universalLicenses = validLicenses.Sum(l => l.Universals);
            long upgradedCoreLicenses = validLicenses.Sum(l => l.UpgradedCores);
            long coreToUniversalLicenses = validLicenses.Sum(l => l.CoreToUniversalUpgrades);
            long acs4ToUniversalLicenses = validLicenses.Sum(l => l.Acs4ToUniversalUpgrades);


            // Each line is added only when its count is above zero. In the example above, the
            // summary is the single core line showing 8. If there are no licenses, or all of them
            // are blocked, the result is an empty string.
            if (coreLicenses > 0)
            {
                sb.AppendLine(string.Format(CultureInfo.CurrentCulture, Resources.LicenseViewModel_Core_Licenses_Text, coreLicenses));
            }
            if (universalLicenses > 0)
            {
                sb.AppendLine(string.Format(CultureInfo.CurrentCulture, Resources.LicenseViewModel_Universal_Licenses_Text, universalLicenses));
            }
            if (upgradedCoreLicenses > 0)
            {
                sb.AppendLine(string.Format(CultureInfo.CurrentCulture, Resources.LicenseViewModel_Upgraded_Core_Licenses_Text, upgradedCoreLicenses));
            }
            // The ACS4-to-universal line comes before the core-to-universal line, even though the
            // sums are computed in the opposite order.
            if (acs4ToUniversalLicenses > 0)
            {
                sb.AppendLine(string.Format(CultureInfo.CurrentCulture, Resources.LicenseViewModel_Acs4ToUniversalUpgrades_Licenses_Text, acs4ToUniversalLicenses));
            }
            if (coreToUniversalLicenses > 0)
            {
                sb.AppendLine(string.Format(CultureInfo.CurrentCulture, Resources.LicenseViewModel_CoreToUniversalUpgrades_Licenses_Text, coreToUniversalLicenses));
            }

            return sb.ToString();
        }

        private void OnSelectedServerChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            // An empty selection returns before fetching status or restarting the poll.
            if (ServerSelectionViewModel.SelectedServerId == Telvonex.ClientCommunication.Servers.ServerId.Empty)
            {
                return;
            }

            Refresh(licenseInformationService.GetLicenseStatus(ServerSelectionViewModel.SelectedServerId));

            // Cancels the poll for the previously selected server before a new one starts for the
            // current server.
            TokenDisposalAndInitialization();
            StartLicenseStatusUpdatePollAsync(ServerSelectionViewModel.SelectedServerId, cts.Token).CrashOnFaulted();
        }

        private void OnLicenseStatusRemoved(object sender, Telvonex.Core.Threading.EventArgs<Telvonex.ClientCommunication.Servers.ServerId> e)
        {
            // Removals for servers other than the selected one are ignored.
            if (e.Data != ServerSelectionViewModel.SelectedServerId)
            {
                return;
            }

            Licenses.Clear();
        }

        private void OnLicenseStatusChanged(object sender, Telvonex.Core.Threading.EventArgs<LicenseStatus> e)
        {
            // Status changes are pushed for any server, so only those for the selected server are
            // shown.
            if (e.Data.ServerId != ServerSelectionViewModel.SelectedServerId)
            {
                return;
            }

            Refresh(e.Data);
        }

        private async Task StartLicenseStatusUpdatePollAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, CancellationToken ct)
        {
            try
            {
                // If the license system cannot be contacted, no poll starts and no message is
                // shown.
                if (await licenseInformationService.CanContactLicenseSystemAsync(serverId, ct))
                {
                    // Wraps Refresh as the callback for each updated status the poll delivers.
                    var updated = new Results<LicenseStatus>(Refresh);
                    await licenseInformationService.StartLicenseStatusUpdatePollAsync(serverId, updated, OnLicenseStatusUpdateError, ct);
                }
            }
            catch (OperationCanceledException)
            {

            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // The message box is marshalled to the UI thread, because after the awaits this
                // code may be running on another thread.
                dispatcherService.DispatchOnUIThread(() =>
                  {
                      viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Resources.FailedToRetrieveLicenseKeys, Title, MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.FailedToRetrieveLicenseKeys);
                  });
                // The exception is logged as well as shown, with its message only.
                Log.Warn("Unable to poll license status: {0}", ex.Message);
            }
        }

        /// <summary>
        /// Cancels and disposes the old source, if there is one, and then creates a fresh one.
        /// Callers read cts.Token right after this call.
        /// </summary>
        private void TokenDisposalAndInitialization()
        {
            cts?.Cancel();
            cts?.Dispose();
            cts = new CancellationTokenSource();
        }
    }
}
