/*
 * Shows which devices on the selected server are licensed, on trial or past their trial, as a list
 * in the configuration UI. OnLoaded reads the cached license status, fills Devices, subscribes to
 * license-status, server-selection and device-cache events, and starts a status poll; OnUnloaded
 * undoes each of these and cancels the poll. Every path that updates the list, whether load,
 * server switch, cache change, pushed status or poll result, ends in RefreshDevices, which
 * rebuilds the whole list. Device names come from matching license identifiers against MAC
 * addresses in the device cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CA.Core.Properties;
using Client.Common.Cache.Devices;
using Client.Common.LicenseHandling;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.NaturalSorting;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Application = System.Windows.Application;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;

namespace Client.Configuration.License.Devices
{
    /// <summary>
    /// Configuration item view model for license status
    /// </summary>
    public class LicenseDeviceStatusViewModel : LicenseConfigurationItemBase
    {
        private readonly ILicenseInformationService licenseInformationService;
        private readonly IDeviceCacheService deviceCacheService;
        private readonly ITrialCalculator trialCalculator;
        private readonly IViewService viewService;
        private readonly IDispatcherService dispatcherService;
        private CancellationTokenSource cts;
        /// <summary>
        /// Holds the cancellation source of the running poll; it is replaced each time a poll
        /// starts, so switching servers stops the previous server's poll.
        /// </summary>
        private CancellationTokenSource licenseUpdatePollCts;

        public LicenseDeviceStatusViewModel(
            ILicenseInformationService licenseInformationService,
            IDeviceCacheService deviceCacheService,
            ITrialCalculator trialCalculator,
            IConfigServerSelectionControlViewModel serverSelectionViewModel,
            IViewService viewService,
            IDispatcherService dispatcherService)
            : base(viewService)
        {
            this.licenseInformationService = licenseInformationService;
            this.deviceCacheService = deviceCacheService;
            this.trialCalculator = trialCalculator;
            this.viewService = viewService;
            this.dispatcherService = dispatcherService;

            ServerSelectionViewModel = serverSelectionViewModel;
            // The server selector uses this item's own permission check, including the
            // development-feature condition below.
            ServerSelectionViewModel.HasPermission = HasAccess;
            Devices = new ConcurrentObservableCollection<DeviceViewModel>();
        }

        public override string HelpTopic => "configure-licenses";
        public override string AutomationId => "license_status_config_item";
        public override string TelemetryName => UserInteractionTelemetryResources.LicenseStatus;

        public override string Title => Resources.LicenseDeviceStatusViewModel_Title;
        public override string ToolTip => Resources.Configuration_DeviceStatus_ToolTip;

        public override ConfigureItemId NavigationId => ConfigureItemId.DeviceLicenseStatus;

        public IConfigServerSelectionControlViewModel ServerSelectionViewModel
        {
            get { return Get<IConfigServerSelectionControlViewModel>(); }
            private set { Set(value); }
        }

        public IConcurrentObservableCollection<DeviceViewModel> Devices
        {
            get { return Get<IConcurrentObservableCollection<DeviceViewModel>>(); }
            private set { Set(value); }
        }

        public bool IsLoading
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            // Access needs both the base permission check and the ACSP development feature
            // switched off.
            return base.HasAccess(permissions) && !CA.Core.FeatureToggling.DevelopmentFeatures.ACSP;
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            // The list is filled from the already known status before events are subscribed; a
            // null status leaves it empty until a later update arrives.
            var status = licenseInformationService.GetLicenseStatus(ServerSelectionViewModel.SelectedServerId);
            RefreshDevices(status);
            licenseInformationService.LicenseStatusRemoved += OnLicenseStatusRemoved;
            licenseInformationService.LicenseStatusChanged += OnLicenseStatusChanged;
            ServerSelectionViewModel.ServerSelectionChanged += OnSelectedServerChanged;
            deviceCacheService.DevicesAdded += OnDevicesChanged;
            deviceCacheService.DevicesChanged += OnDevicesChanged;
            deviceCacheService.DevicesDeleted += OnDevicesChanged;

            // The poll is started without awaiting it; cancellation and non-fatal errors are
            // handled inside the method.
            StartLicenseStatusUpdatePollAsync(ServerSelectionViewModel.SelectedServerId).CrashOnFaulted();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            licenseInformationService.LicenseStatusChanged -= OnLicenseStatusChanged;
            licenseInformationService.LicenseStatusRemoved -= OnLicenseStatusRemoved;
            ServerSelectionViewModel.ServerSelectionChanged -= OnSelectedServerChanged;
            deviceCacheService.DevicesAdded -= OnDevicesChanged;
            deviceCacheService.DevicesChanged -= OnDevicesChanged;
            deviceCacheService.DevicesDeleted -= OnDevicesChanged;

            cts?.Cancel();
            cts?.Dispose();
            cts = null;

            // The source is nulled after disposal so that the next poll start does not call Cancel
            // on a disposed source.
            licenseUpdatePollCts?.Cancel();
            licenseUpdatePollCts?.Dispose();
            licenseUpdatePollCts = null;
        }

        private void OnSelectedServerChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            // With no server selected, neither the list nor the running poll is touched.
            if (ServerSelectionViewModel.SelectedServerId == ServerId.Empty)
            {
                return;
            }

            var status = licenseInformationService.GetLicenseStatus(ServerSelectionViewModel.SelectedServerId);
            RefreshDevices(status);

            StartLicenseStatusUpdatePollAsync(ServerSelectionViewModel.SelectedServerId).CrashOnFaulted();
        }

        /// <summary>
        /// Every list rebuild goes through this throttler, which is constructed with 1.
        /// </summary>
        private readonly TaskThrottler taskThrottler = new TaskThrottler(1);

        private void RefreshDevices(LicenseStatus license)
        {
            // A null status keeps the current list instead of clearing it.
            if (license == null)
            {
                return;
            }

            taskThrottler.Run(
                () =>
                {
                    try
                    {
                        // The list is cleared and refilled in three groups (licensed, then trial,
                        // then expired trial), each sorted by SortableName within its group; for
                        // example, licensed B and A with trial C give A, B, C. Devices marked
                        // non-licensable are left out.
                        IsLoading = true;
                        Devices.Clear();
                        Devices.AddRange(GetLicensedDevices(license.LicensedDevices.Where(d => !d.IsNonLicensable)).OrderBy(d => d.SortableName));
                        Devices.AddRange(GetTrialDevices(license.TrialDevices.Where(d => !d.IsNonLicensable)).OrderBy(d => d.SortableName));
                        Devices.AddRange(GetExpiredTrialDevices(license.ExpiredTrialDevices.Where(d => !d.IsNonLicensable)).OrderBy(d => d.SortableName));
                    }
                    finally
                    {
                        // The finally block resets IsLoading even when building a group throws.
                        IsLoading = false;
                    }
                    return Task.CompletedTask;
                }).CrashOnFaulted();
        }

        private IEnumerable<DeviceViewModel> GetExpiredTrialDevices(IEnumerable<LicenseNeed> licenseNeeds)
        {
            // The status text for an expired trial embeds the trial calculator's text for the
            // need's creation time.
            return licenseNeeds.Select(need => new DeviceViewModel(GetLicenseName(need.DeviceIdentifiers), Resources.ManageLicenseDialogViewModel_Devices_ExpiredTrial.FormatUI(trialCalculator.TrialExpiredString(need.CreationTimestamp))));
        }

        private IEnumerable<DeviceViewModel> GetTrialDevices(IEnumerable<TrialDevice> devices)
        {
            // Trial rows use the same calculator text as expired ones, but with the trial resource
            // string.
            return devices.Select(trial => new DeviceViewModel(GetLicenseName(trial.DeviceIdentifiers), Resources.ManageLicenseDialogViewModel_Devices_Trial.FormatUI(trialCalculator.TrialExpiredString(trial.CreationTimestamp))));
        }

        private IEnumerable<DeviceViewModel> GetLicensedDevices(IEnumerable<LicenseUnit> units)
        {
            // Licensed rows are named from LicenseIds, not DeviceIdentifiers, and get a fixed
            // status text.
            return units.Select(licensedDevice => new DeviceViewModel(GetLicenseName(licensedDevice.LicenseIds), Resources.ManageLicenseDialogViewModel_Devices_Licensed));
        }

        private async Task StartLicenseStatusUpdatePollAsync(ServerId serverId)
        {
            // Any earlier poll is cancelled before a new token is made, so only one poll keeps
            // feeding the list.
            licenseUpdatePollCts?.Cancel();
            licenseUpdatePollCts?.Dispose();
            licenseUpdatePollCts = new CancellationTokenSource();
            var ct = licenseUpdatePollCts.Token;

            try
            {
                // If the license system cannot be reached, no poll runs and the list keeps
                // whatever the cached status produced.
                bool canContactLicenseSystem = await licenseInformationService.CanContactLicenseSystemAsync(serverId, ct);
                if (!canContactLicenseSystem)
                {
                    return;
                }

                // Each poll result is passed to RefreshDevices, the same path as pushed status
                // changes.
                var resultHandler = new Results<LicenseStatus>(RefreshDevices);
                await licenseInformationService.StartLicenseStatusUpdatePollAsync(serverId, resultHandler, OnLicenseStatusUpdateError, ct);
            }
            catch (OperationCanceledException)
            {
                // Ignore cancellation
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // On a non-fatal failure the list is emptied, a warning box is shown on the UI
                // thread and the message is logged.
                Devices.Clear();
                dispatcherService.DispatchOnUIThread(() =>
                {
                    viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Resources.FailedToRetrieveLicenseStatus, Title, MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.FailedToRetrieveLicenses);
                });
                Log.Warn("Unable to poll license status: {0}", e.Message);
            }
        }

        /// <summary>
        /// Each license id is compared with the MAC address of every cached device. For example,
        /// ids ["m1","m2"] with only m2 matching a device named "Desk" give "Desk". If no id
        /// matches, the first id is returned, and null if there are no ids.
        /// </summary>
        private string GetLicenseName(IEnumerable<string> licenseIds)
        {
            var matchingDevices = new List<Management.Common.Devices.DeviceModel>();

            foreach (var licenseId in licenseIds)
            {
                matchingDevices.AddRange(deviceCacheService.DeviceList.Where(d => d.MacAddress == licenseId));
            }

            if (!matchingDevices.Any())
            {
                return licenseIds.FirstOrDefault();
            }

            // Several matches are joined with ", ", so one license can show more than one device
            // name.
            var result = string.Join(", ", matchingDevices.Select(n => n.Name));
            return result;
        }

        private void OnDevicesChanged(object sender, DevicesEventArgs e)
        {
            var serverId = ServerSelectionViewModel.SelectedServerId;
            // A batch is ignored unless at least one device belongs to the selected server; an
            // empty batch is also ignored, because All is true on an empty sequence.
            if (e.Devices.All(d => d.ServerId != serverId))
            {
                return;
            }

            var status = licenseInformationService.GetLicenseStatus(ServerSelectionViewModel.SelectedServerId);
            RefreshDevices(status);
        }

        private void OnLicenseStatusRemoved(object sender, EventArgs<ServerId> e)
        {
            // Only removal of the selected server's status clears the list.
            if (e.Data != ServerSelectionViewModel.SelectedServerId)
            {
                return;
            }

            Devices.Clear();
        }

        private void OnLicenseStatusChanged(object sender, EventArgs<LicenseStatus> e)
        {
            // Status updates for other servers are ignored; a matching update rebuilds the list
            // directly from the event data.
            if (e.Data.ServerId != ServerSelectionViewModel.SelectedServerId)
            {
                return;
            }

            RefreshDevices(e.Data);
        }
    }
}
