namespace Client.Configuration.GeneralTab.LicenseHandling.UI
{
    using System;
    using CA.Core.Properties;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.Remoting;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;

    using Telvonex.Core;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Telvonex.UI.UIDispatcher;

    using Client.Common.LicenseHandling;
    using Client.Properties;

    /// <summary> <see cref="ManageLicenseDialog"/> view model </summary>
    public class ManageLicenseDialogViewModel : DialogViewModelBase, IManageLicenseDialogViewModel
    {
        private readonly ILicenseStatusService licenseStatusService;
        private readonly IViewService viewService;
        private readonly ILicenseSimpleDeviceCache licenseSimpleDeviceCache;
        private readonly IDispatcherService dispatcherService;
        private readonly ITrialCalculator trialCalculator;
        private readonly Telvonex.ClientCommunication.Servers.ServerId serverId;

        private bool isDisposed;

        private LicenseStatus licenseStatus;
        private IResults<LicenseStatus> subscriptionResults;
        private CancellationTokenSource cts;

        /// <summary> Initializes a new instance of the <see cref="ManageLicenseDialogViewModel" /> class. </summary>
        /// <param name="manageLicenseDialogParameters">The parameters.</param>
        /// <param name="progressService">Service for displaying progress/waiting dialogs.</param>
        public ManageLicenseDialogViewModel(ManageLicenseDialogParameters manageLicenseDialogParameters, IProgressService progressService)
        {
            this.viewService = manageLicenseDialogParameters.ViewService;
            this.licenseSimpleDeviceCache = manageLicenseDialogParameters.LicenseSimpleDeviceCache;
            this.dispatcherService = manageLicenseDialogParameters.DispatcherService;
            this.licenseStatusService = manageLicenseDialogParameters.LicenseStatusService;
            this.trialCalculator = manageLicenseDialogParameters.TrialCalculator;
            this.IsSystemOnline = manageLicenseDialogParameters.IsSystemOnline;
            this.serverId = manageLicenseDialogParameters.ServerId;
            // The initial status must be stored before IsUnregisteredNvrOrUpgrade is called below,
            // because that check reads this field and returns false while it is null.
            this.licenseStatus = manageLicenseDialogParameters.LicenseStatus;

            this.Devices = new ObservableCollection<DeviceViewModel>();

            string serverName = manageLicenseDialogParameters.ServerName;
            this.DialogTitle = string.Format(
                CultureInfo.CurrentCulture,
                Resources.ManageLicenseDialogViewModel_LicenseDialogTitle,
                serverName);

            // Computed once so both licensing panels start from the same registration state;
            // UpdateLicenseStatus refreshes it on each panel whenever a new status arrives.
            bool unregisteredNvrOrUpgrade = this.IsUnregisteredNvrOrUpgrade();
            this.OnlineLicenseControlViewModel = new OnlineLicenseControlViewModel(
                this.serverId,
                unregisteredNvrOrUpgrade,
                manageLicenseDialogParameters.ClientLicenseManagementService,
                progressService);

            this.OfflineLicenseControlViewModel = new OfflineLicenseControlViewModel(
                manageLicenseDialogParameters.OfflineSystemDescriptionFacade,
                this.licenseStatusService,
                serverName,
                this.serverId,
                unregisteredNvrOrUpgrade,
                progressService,
                this.viewService,
                manageLicenseDialogParameters.ClientLicenseManagementService);

            // Replaces the collection created above, so nothing added to the first instance
            // survives construction.
            this.Devices = new ObservableCollection<DeviceViewModel>();
        }

        /// <summary>
        /// Gets the ViewModel for Online License Control
        /// </summary>
        public OnlineLicenseControlViewModel OnlineLicenseControlViewModel { get; }

        /// <summary>
        /// Gets the ViewModel for Offline License Control
        /// </summary>
        public OfflineLicenseControlViewModel OfflineLicenseControlViewModel { get; }

        /// <summary>
        /// Gets a value indicating whether or not the current licenseStatus is for the system that is online
        /// </summary>
        public bool IsSystemOnline { get; }

        /// <summary> Gets the dialog title. </summary>
        /// <value> The dialog title. </value>
        [TelvonexProperty]
        public string DialogTitle
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary> Gets a value indicating whether user action is needed. </summary>
        /// <value>Value indicating if user action is needed</value>
        [TelvonexProperty]
        public bool IsUserActionNeeded
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary> Gets a value indicating whether the system is fully licensed or not </summary>
        /// <value>Value indicating if the system is fully licensed or not</value>
        [TelvonexProperty]
        public bool IsFullyLicensed
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary> Gets a value indicating whether license is needed </summary>
        /// <value>Value indicating if license is needed</value>
        [TelvonexProperty]
        public bool ShowLicenseNeed
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary> Gets a value indicating whether registration is needed </summary>
        /// <value>Value indicating if registration is needed</value>
        [TelvonexProperty]
        public bool IsRegistrationNeeded
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary> Gets a value indicating whether registration help text is shown or not </summary>
        /// <value> Value indicating if registration help text is shown or not </value>
        [TelvonexProperty]
        public bool ShowRegistrationHelpText
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary> Gets a value indicating whether the unlicensed text is shown or not </summary>
        /// <value> Value indicating if the unlicensed text is shown or not </value>
        [TelvonexProperty]
        public bool ShowUnlicensed
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary> Gets a value indicating whether the licensed text is shown or not </summary>
        /// <value> Value indicating if the licensed text is shown or not </value>
        [TelvonexProperty]
        public bool Showlicensed
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary> Gets a value indicating whether the some devices are installed </summary>
        /// <value> Value indicating if some devices are installed </value>
        [TelvonexProperty]
        public bool HasInstalledDevices
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary> Gets the license status text. </summary>
        /// <value> The license status text. </value>
        [TelvonexProperty]
        public string LicenseStatusHeader
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary> Gets the registration help text. </summary>
        /// <value> The registration help text. </value>
        [TelvonexProperty]
        public string RegistrationHelpText
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary> Gets a value indicating whether to show licensed devices. </summary>
        /// <value> Value indicating whether to show licensed devices. </value>
        [TelvonexProperty]
        public bool ShowLicensedDevices
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary> Gets the number of licensed devices text. </summary>
        /// <value> The number of licensed devices text. </value>
        [TelvonexProperty]
        public string NumberOfLicensedText
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary> Gets a value indicating whether to show unlicensed devices. </summary>
        /// <value> Value indicating whether to show unlicensed devices. </value>
        [TelvonexProperty]
        public bool ShowUnlicensedDevices
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary>
        /// Gets the number of unlicensed text.
        /// </summary>
        /// <value>
        /// The number of unlicensed text.
        /// </value>
        [TelvonexProperty]
        public string NumberOfUnlicensedText
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary> Gets the total number of devices text. </summary>
        /// <value> The total number of devices text. </value>
        [TelvonexProperty]
        public string TotalNumberOfDevicesText
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary> Gets the number of core licenses added text. </summary>
        /// <value>The number of core licenses added text</value>
        [TelvonexProperty]
        public string NumberOfCoreAddedText
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary> Gets the text containing number of universal license added. </summary>
        /// <value> The text containing number of universal license added. </value>
        [TelvonexProperty]
        public string NumberOfUniversalAddedText
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary> Gets the detailed license status text. </summary>
        /// <value> The detailed license status text. </value>
        [TelvonexProperty]
        public string DetailedLicenseStatusText
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary> Gets the license summary information. </summary>
        /// <value>The license summary information</value>
        [TelvonexProperty]
        public string LicenseSummaryText
        {
            get
            {
                return this.Get<string>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary> Gets the license view models. </summary>
        /// <value> The license view models. </value>
        [TelvonexProperty]
        public ObservableCollection<LicenseViewModel> Licenses
        {
            get
            {
                return this.Get<ObservableCollection<LicenseViewModel>>();
            }

            private set
            {
                this.Set(value);
            }
        }

        /// <summary> Gets the view models for the devices in the list. </summary>
        /// <value>The view models for the devices in the list</value>
        [TelvonexProperty]
        public ObservableCollection<DeviceViewModel> Devices
        {
            get
            {
                return this.Get<ObservableCollection<DeviceViewModel>>();
            }

            private set
            {
                this.Set(value);
            }
        }

        /// <summary> Dispose. </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary> Is called when the window this view model belongs to is loaded. </summary>
        public override void OnLoaded()
        {
            Log.Info("Open manage license dialog.");

            this.ThrowIfDisposed();

            // A fresh token source per load; OnUnloadedAsync cancels it to end the server
            // subscription.
            this.cts = new CancellationTokenSource();

            // Shows the status passed in through the parameters at once, so the dialog is filled
            // before the first push from the server arrives.
            this.UpdateLicenseStatus(this.licenseStatus);

            // Every status pushed by the server goes through the same update path as the initial
            // one.
            this.subscriptionResults =
                new Results<LicenseStatus>(
                    ls =>
                    {
                        this.UpdateLicenseStatus(ls);
                    });
            // Not awaited: the subscription runs until cancelled. A failure other than
            // cancellation is logged, shown to the user, and closes the dialog.
            this.licenseStatusService.SubscribeToLicenseChangesAsync(
                this.serverId,
                this.subscriptionResults,
                this.IsSystemOnline,
                this.cts.Token)
                .Catch()
                .Exception<Exception>(e =>
                {
                    this.HandleServerException(e);
                })
                .FailOnFaulted();
        }

        /// <summary> Is called when the view is closing meaning that the window is being closed. </summary>
        /// <returns>
        /// A <see cref="Task"/> representing the asynchronous operation.
        /// </returns>
        public override async Task OnUnloadedAsync()
        {
            this.ThrowIfDisposed();

            // Cancels the subscription and waits for posted results to finish, so no update is
            // handled after the dialog has closed.
            await this.CancelLicenseSubscriptionAsync();

            Log.Info("Close manage license dialog.");
        }

        /// <summary> Dispose method that disposes the object </summary>
        /// <param name="disposing"> True when disposing the object </param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls are ignored; only the first one disposes the token source.
            if (!this.isDisposed)
            {
                if (disposing)
                {
                    // The token source is null when the dialog was never loaded.
                    if (this.cts != null)
                    {
                        this.cts.Dispose();
                    }
                }

                this.isDisposed = true;
            }
        }

        private void ThrowIfDisposed()
        {
            if (this.isDisposed)
            {
                throw new ObjectDisposedException(this.GetType().FullName);
            }
        }

        private async Task CancelLicenseSubscriptionAsync()
        {
            try
            {
                // Assumes OnLoaded ran, since cts and subscriptionResults are only created there.
                this.cts.Cancel();
                await this.subscriptionResults.WhenPostedAsync(System.Threading.CancellationToken.None);
            }
            catch (ServerException ex)
            {
                Log.Info("Exception caught on Unloaded {0}", ex);
            }
        }

        private void UpdateLicenseStatus(LicenseStatus newLicenseStatus)
        {
            Log.Debug("Received: {0}", newLicenseStatus);

            // Results can arrive on a background thread, and the bound properties and collections
            // must be changed on the UI thread.
            this.dispatcherService.BeginDispatchOnUIThread(() =>
            {
                // Stored first, because the helper methods below read this field rather than their
                // argument.
                this.licenseStatus = newLicenseStatus;

                this.IsFullyLicensed = newLicenseStatus.IsFullyLicensed;
                // Registration need is checked first and overrides the licensed and unlicensed
                // texts: while registration is needed, both Showlicensed and ShowUnlicensed are
                // false.
                this.IsRegistrationNeeded = this.IsUnregisteredNvrOrUpgrade();

                this.IsUserActionNeeded = !this.IsFullyLicensed || this.IsRegistrationNeeded;

                this.ShowUnlicensed = !this.IsFullyLicensed && !this.IsRegistrationNeeded;

                this.Showlicensed = this.IsFullyLicensed && !this.IsRegistrationNeeded;

                this.SetLicenseSummary();
                this.SetLicenseStatusText();
                this.SetRegistrationHelpText(this.licenseStatus);

                // When Licenses is null, the added-license texts, the summary and the license list
                // keep their previous values.
                if (newLicenseStatus.Licenses != null)
                {
                    this.SetLicensesAddedText(newLicenseStatus);
                    this.AddLicensesToList(newLicenseStatus.Licenses);
                }

                this.AddDevices(newLicenseStatus);

                // The panels receive the registration state again, because it can change with each
                // status update.
                this.OnlineLicenseControlViewModel.IsUnregisteredNvrOrUpgrade = this.IsUnregisteredNvrOrUpgrade();
                this.OfflineLicenseControlViewModel.IsUnregisteredNvrOrUpgrade = this.IsUnregisteredNvrOrUpgrade();
            });
        }

        /// <summary>
        /// The list is built in full and then swapped in, so the UI sees one complete list.
        /// Licensed devices come first, then trial devices, then expired trials, each group sorted
        /// by its own name.
        /// </summary>
        private void AddDevices(LicenseStatus newLicenseStatus)
        {
            var devices = new List<DeviceViewModel>();

            this.AddLicensedDevices(newLicenseStatus.LicensedDevices, devices);

            this.AddTrialDevices(newLicenseStatus.TrialDevices, devices);

            this.AddExiredTrialDevices(newLicenseStatus.ExpiredTrialDevices, devices);

            this.Devices.Clear();
            // Clearing and adding item by item keeps the same collection instance that the view is
            // bound to.
            devices.ForEach(d => { this.Devices.Add(d); });

            this.HasInstalledDevices = this.Devices.Any();
        }

        private void AddExiredTrialDevices(IReadOnlyCollection<LicenseNeed> licenseNeeds, List<DeviceViewModel> devices)
        {
            var expiredTrialDevices = new List<DeviceViewModel>();

            // One row per license need. All devices behind its identifiers are joined into one
            // comma-separated name, for example "Cam A, Cam B".
            foreach (var trialDevice in licenseNeeds)
            {
                var trialDeviceNames = new List<Device>();
                foreach (var deviceIdentifier in trialDevice.DeviceIdentifiers)
                {
                    // The cache can return several devices for one identifier, or none; an
                    // identifier with no device adds nothing to the name.
                    trialDeviceNames.AddRange(this.licenseSimpleDeviceCache.GetDevice(deviceIdentifier));
                }

                var devicesAsString = string.Join(", ", trialDeviceNames.Select(n => { return n.Name; }));
                var daysLeft = this.trialCalculator.TrialExpiredString(trialDevice.CreationTimestamp);
                var trialExpireDescription = Resources.ManageLicenseDialogViewModel_Devices_ExpiredTrial.FormatUI(daysLeft);
                expiredTrialDevices.Add(new DeviceViewModel(devicesAsString, trialExpireDescription));
            }

            devices.AddRange(expiredTrialDevices.OrderBy(d => d.SortableName));
        }

        private void AddTrialDevices(IReadOnlyCollection<TrialDevice> trialDevices, List<DeviceViewModel> devices)
        {
            var trialVms = new List<DeviceViewModel>();

            // One row per trial entry; its remaining time is derived from the creation timestamp.
            foreach (var trialDevice in trialDevices)
            {
                var trialDeviceNames = new List<Device>();
                foreach (var deviceIdentifier in trialDevice.DeviceIdentifiers)
                {
                    trialDeviceNames.AddRange(this.licenseSimpleDeviceCache.GetDevice(deviceIdentifier));
                }

                var daysLeft = this.trialCalculator.TrialExpiredString(trialDevice.CreationTimestamp);

                var devicesAsString = string.Join(", ", trialDeviceNames.Select(n => { return n.Name; }));
                var trialDescription = Resources.ManageLicenseDialogViewModel_Devices_Trial.FormatUI(daysLeft);
                trialVms.Add(new DeviceViewModel(devicesAsString, trialDescription));
            }

            devices.AddRange(trialVms.OrderBy(d => d.SortableName));
        }

        private void AddLicensedDevices(IReadOnlyCollection<LicenseUnit> licensedUnits, List<DeviceViewModel> devices)
        {
            var licensedVms = new List<DeviceViewModel>();

            // One row per license unit, listing every device that the unit's license identifiers
            // map to.
            foreach (var licenseUnit in licensedUnits)
            {
                var licensedDeviceNames = new List<Device>();
                foreach (var licenseId in licenseUnit.LicenseIds)
                {
                    licensedDeviceNames.AddRange(this.licenseSimpleDeviceCache.GetDevice(licenseId));
                }

                var devicesAsString = string.Join(", ", licensedDeviceNames.Select(n => { return n.Name; }));
                licensedVms.Add(new DeviceViewModel(devicesAsString, Resources.ManageLicenseDialogViewModel_Devices_Licensed));
            }

            devices.AddRange(licensedVms.OrderBy(d => d.SortableName));
        }

        private void SetLicenseSummary()
        {
            // Device counts are only shown while the system is not fully licensed, and only when
            // they are non-zero.
            this.ShowLicensedDevices = this.licenseStatus.NumberOfLicensedDevices > 0 && !this.licenseStatus.IsFullyLicensed;
            // Only counts above one use the plural text, so a count of 0 or 1 uses the singular
            // one.
            this.NumberOfLicensedText = this.licenseStatus.NumberOfLicensedDevices > 1
                                  ? Resources.ManageLicenseDialogViewModel_Number_Of_Licensed_Devices_Plural.FormatUI(this.licenseStatus.NumberOfLicensedDevices)
                                  : Resources.ManageLicenseDialogViewModel_Number_Of_Licensed_Devices_Singular.FormatUI(this.licenseStatus.NumberOfLicensedDevices);
            this.ShowUnlicensedDevices = this.licenseStatus.NumberOfUnlicensedDevices > 0 && !this.licenseStatus.IsFullyLicensed;
            this.NumberOfUnlicensedText = this.licenseStatus.NumberOfUnlicensedDevices > 1
                                    ? Resources.ManageLicenseDialogViewModel_Number_Of_Unlicensed_Devices_Plural.FormatUI(this.licenseStatus.NumberOfUnlicensedDevices)
                                    : Resources.ManageLicenseDialogViewModel_Number_Of_Unlicensed_Devices_Singular.FormatUI(this.licenseStatus.NumberOfUnlicensedDevices);
            this.TotalNumberOfDevicesText = Resources.ManageLicenseDialogViewModel_Total_Number_Of_Devices.FormatUI(this.licenseStatus.NumberOfDevices);
        }

        private void SetLicensesAddedText(LicenseStatus status)
        {
            this.NumberOfCoreAddedText = string.Format(CultureInfo.CurrentCulture, Resources.ManageLicenseDialogViewModel_PribeVo_Core, status.NumberCoreAdded);
            this.NumberOfUniversalAddedText = string.Format(CultureInfo.CurrentCulture, Resources.ManageLicenseDialogViewModel_PribeVo_Universal, status.NumberOfUniversalAdded);
        }

        private void SetLicenseStatusText()
        {
            this.LicenseStatusHeader = LicenseStatusStringBuilder.LicenseNeedsStatusText(this.IsFullyLicensed, this.IsRegistrationNeeded, this.licenseStatus.NumberOfCoreLicensesNeeded, this.licenseStatus.NumberOfUniversalLicensesNeeded);
        }

        private void SetRegistrationHelpText(LicenseStatus licenseStatus)
        {
            // Help text is visible only for an unregistered NVR or upgraded system. If a system is
            // both upgraded and an NVR, the upgrade text wins.
            this.ShowRegistrationHelpText = (licenseStatus.IsUpgraded || licenseStatus.IsNvr) && licenseStatus.LicenseMode == LicenseMode.Unregistered;
            if (licenseStatus.IsUpgraded)
            {
                this.RegistrationHelpText = Resources.ManageLicenseDialogViewModel_Register_Upgrade_Help_Text;
            }
            else if (licenseStatus.IsNvr)
            {
                this.RegistrationHelpText = Resources.ManageLicenseDialogViewModel_Register_Nvr_Help_Text;
            }
            else
            {
                this.RegistrationHelpText = string.Empty;
            }
        }

        private void AddLicensesToList(IReadOnlyCollection<LicenseViewModel> licenses)
        {
            // Blocked licenses are left out of the summary totals but still appear in the list
            // below. For example, licenses with 4 and 2 cores, where the second is blocked, give a
            // summary of 4 cores while both licenses are listed.
            var customerOwnedLicense = licenses.Where(l => !l.IsBlocked).ToList();
            var summaryLicenseViewModel = new SummaryLicenseViewModel(
                customerOwnedLicense.Sum(l => l.Cores),
                customerOwnedLicense.Sum(l => l.UpgradedCores),
                customerOwnedLicense.Sum(l => l.Universals),
                customerOwnedLicense.Sum(l => l.CoreToUniversalUpgrades),
                customerOwnedLicense.Sum(l => l.Acs4ToUniversalUpgrades)
                );

            this.LicenseSummaryText = summaryLicenseViewModel.SummaryText;
            // A new collection is assigned rather than changing the old one, so the view rebinds
            // to the full list.
            this.Licenses = new ObservableCollection<LicenseViewModel>(licenses);
        }

        private void HandleServerException(Exception exception)
        {
            Log.Error("Exception thrown when listening to license changes. {0}", exception);
            this.viewService.ShowMessageBox(
                this,
                Resources.ManageLicenseDialogViewModel_HandleServerException_Message,
                Resources.ManageLicenseDialogViewModel_HandleServerException_Header,
                MessageBoxButton.OK,
                MessageBoxImage.Information);
            // Closes the dialog after the message, since no live updates will arrive anymore.
            this.OkCommand.Execute(true);
        }

        private bool IsUnregisteredNvrOrUpgrade()
        {
            // False until a status is known; registration is only needed for an unregistered
            // system that is an NVR or was upgraded.
            return this.licenseStatus != null
                   && this.licenseStatus.LicenseMode == LicenseMode.Unregistered
                   && (this.licenseStatus.IsNvr || this.licenseStatus.IsUpgraded);
        }
    }
}
