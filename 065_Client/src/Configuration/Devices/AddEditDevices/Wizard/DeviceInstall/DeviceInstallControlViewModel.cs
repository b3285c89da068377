/*
 * Drives the install page of the add-devices wizard. When the wizard applies its data, the page
 * sends the devices, new password and selected server from the shared WizardState to the install
 * service and shows progress text while the call runs. Afterwards it either skips itself or lists
 * the devices that failed. IsInstallingDevice feeds the title, the progress and list visibilities
 * and whether Next is enabled. The page never allows going back or cancelling.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Wizard;
using Client.Properties;
using JetBrains.Annotations;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Devices.AddEditDevices.Wizard.DeviceInstall
{
    class DeviceInstallControlViewModel : WizardPageViewModelBase<WizardState>, IDeviceInstallControlViewModel
    {
        private readonly IDeviceInstallService deviceInstallService;
        private readonly IViewService viewService;

        public DeviceInstallControlViewModel(IDeviceInstallService deviceInstallService, IViewService viewService)
        {
            this.deviceInstallService = deviceInstallService;
            this.viewService = viewService;

            // Labels the forward button Close. OnNavigatingToNextAsync always lets it proceed once
            // CanNavigateToNext is true.
            NextButtonText = WizardNextButtonText.Close;
        }

        public override string Title
        {
            get
            {
                // The failed title only stays visible when the page is not skipped, that is, when
                // at least one device came back without Success.
                return IsInstallingDevice 
                    ? Resources.InstallDeviceControlViewModel_Adding 
                    : Resources.InstallDeviceControlViewModel_Failed;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a device is being installed.
        /// </summary>
        public bool IsInstallingDevice
        {
            get { return Property(() => IsInstallingDevice); }
            private set
            {
                // The notifications run only when Property reports a change. Title, both
                // visibilities and CanNavigateToNext are computed from this flag and would
                // otherwise show stale values.
                if (Property(() => IsInstallingDevice, value))
                {
                    this.OnPropertiesChanged(() => Title);
                    this.OnPropertiesChanged(() => ProgressBarVisibility, () => ListViewVisibility);
                    this.OnPropertiesChanged(() => CanNavigateToNext);
                }
            }
        }


        /// <summary>
        /// Gets the status text for the installing device.
        /// </summary>
        public string InstallingDeviceStatusText
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Gets a value indicating whether fields which indicates progress is visible.
        /// </summary>
        public Visibility ProgressBarVisibility => IsInstallingDevice ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Gets a value indicating whether device list is visible.
        /// </summary>
        public Visibility ListViewVisibility => !IsInstallingDevice ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Gets a value indicating whether the wizard can navigate to the next wizard page.
        /// </summary>
        public override bool CanNavigateToNext => !IsInstallingDevice;

        /// <summary>
        /// Gets a value indicating whether the wizard can navigate to the previous wizard page.
        /// </summary>
        public override bool CanNavigateToPrevious => false;

        /// <summary>
        /// Gets a value indicating whether the wizard can be canceled.
        /// </summary>
        public override bool CanCancelWizard => false;

        /// <summary>
        /// Holds one entry per device whose result was not Success. It is replaced as a whole after
        /// installing rather than edited, so the setter's notification refreshes the list.
        /// </summary>
        public ObservableCollection<DeviceInstallResult> FailedDevices
        {
            get { return Property(() => FailedDevices); }
            private set { Property(() => FailedDevices, value); }
        }

        public override async Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
        {
            var devicesToAdd = wizardState.DevicesToAdd;

            // With nothing to install, the page marks itself skipped and returns before
            // IsInstallingDevice is set.
            if (!devicesToAdd.Any())
            {
                Log.Warn("Device list is empty - nothing to install");
                IsSkipped = true;
                return;
            }

            IsInstallingDevice = true;
            IEnumerable<AddDeviceResultDto> responseList;
            try
            {
                // Maps each reported InstallStep to a status string. Any other step value leaves
                // the text unchanged.
                var progress = new Telvonex.Core.Threading.Progress<InstallStep>(step =>
                {
                    switch (step)
                    {
                        case InstallStep.SettingPasswords:
                            InstallingDeviceStatusText = Resources.DeviceInstallWizard_SettingPasswords;
                            break;
                        case InstallStep.AddingDevices:
                            InstallingDeviceStatusText = Resources.DeviceInstallWizard_AddingDevices;
                            break;
                    }
                });
                responseList =
                    await this.deviceInstallService.InstallDevicesAsync(devicesToAdd, wizardState.NewPassword, wizardState.SelectedServerId, progress);
            }
            catch (CommunicationException ex)
            {
                // Only CommunicationException is handled here: the user sees an error box and the
                // page is skipped. IsInstallingDevice is not reset on this path and stays true.
                NotifyDeviceAddFailed(ex);
                IsSkipped = true;
                return;
            }

            IsInstallingDevice = false;
            
            // If every result succeeded there is nothing to show, so the page is skipped. An empty
            // response list also lands here, since All returns true for an empty sequence.
            if (responseList.All(result => result.Result == DeviceOperationResult.Success))
            {
                IsSkipped = true;
                return;
            }

            // Example: three devices sent, results Success, non-Success, Success. FailedDevices
            // then holds one DeviceInstallResult for the second device, matched back to its
            // DiscoveredDevice by MAC address.
            var installResults =
                from addDeviceResult in responseList
                where addDeviceResult.Result != DeviceOperationResult.Success
                select CreateDeviceInstallResult(devicesToAdd, addDeviceResult);
            FailedDevices = new ObservableCollection<DeviceInstallResult>(installResults);
        }

        public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
        {
        }

        public override Task<bool> OnNavigatingToNextAsync(WizardState wizardState)
        {
            // The page always handles the cancel logic so it
            // always can navigate to the next wizard page!
            return Task.FromResult(true);
        }

        private void NotifyDeviceAddFailed(Exception exception)
        {
            Log.Warn("Device add failed {0}", exception);

            this.viewService.ShowMessageBox(
                this,
                Resources.DeviceInstallControlViewModel_DeviceAddFailed,
                Resources.DeviceInstallControlViewModel_DeviceAddFailedTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Error);
        }

        private static DeviceInstallResult CreateDeviceInstallResult(IEnumerable<DiscoveredDevice> discoveredDevices, AddDeviceResultDto addDeviceResult)
        {
            // Matches the sent device by MacAddress. First throws InvalidOperationException if no
            // device matches, and with duplicate MACs the earliest one wins.
            var device = discoveredDevices.First(dev => dev.MacAddress == addDeviceResult.MacAddress);

            return new DeviceInstallResult(device, addDeviceResult.Result);
        }
    }
}
