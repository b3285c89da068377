using Telvonex.Core.Contracts;
using Client.Common.UI.Wizard;
using Client.Common.Telemetering;
using Client.Management.Acap.Private.UI.Devices;
using Client.Properties;
using CA.Core.Acap;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Client.Management.Acap.Private.UI.ReadyToInstall;

namespace Client.Management.Acap.Private.UI.SelectInstallBehavior
{
    /// <summary>
    /// Wizard page that turns each device's install action into the list of devices the install
    /// proceeds on. The page is skipped when no device needs an overwrite or downgrade decision.
    /// </summary>
    internal class SelectInstallBehaviorControlViewModel : WizardPageViewModelBase<InstallWizardState>
    {
        private readonly IInstallActionService installActionService;
        private CancellationTokenSource cancellationTokenSource;
        private bool allowOverwrite;
        private bool allowDowngrade;
        private AcapType installationAcapType;
        private IList<InstallWizardDevice> allSelectedDevices = new List<InstallWizardDevice>();
        private IList<DeviceInstallAction> devicesInstallAction = new List<DeviceInstallAction>();
        private IList<InstallWizardDevice> devicesToProceedInstallOn = new List<InstallWizardDevice>();
        public bool DowngradeCheckboxEnabled { get; set; } = true;

        public bool OverwriteCheckboxEnabled { get; set; } = true;

        public SelectInstallBehaviorControlViewModel(IInstallActionService installActionService)
        {
            this.installActionService = installActionService;
        }

        public override string Title => Resources.AcapWizard_Select_InstallAction_Title;

        public override string TelemetryName => UserInteractionTelemetryResources.SelectInstallationSettings;

        public bool AllowOverwrite
        {
            get => allowOverwrite;
            set
            {
                // The device list is recomputed before notifying, so CanNavigateToNext reflects
                // the new choice in the same change.
                allowOverwrite = value;
                UpdateDevicesToProceedInstallOn();
                NotifyAllPropertiesChanged();
            }
        }

        public bool AllowDowngrade
        {
            get => allowDowngrade;
            set
            {
                allowDowngrade = value;
                UpdateDevicesToProceedInstallOn();
                NotifyAllPropertiesChanged();
            }
        }

        public Visibility ProgressBarVisibility => IsCollectingVersions
            ? Visibility.Visible
            : Visibility.Hidden;

        public Visibility UserInputVisibility => IsCollectingVersions
            ? Visibility.Hidden
            : Visibility.Visible;

        /// <summary>
        /// Stays false while versions are being collected, even if a checkbox is still set from a
        /// previous visit.
        /// </summary>
        public bool IsOverwritingOrDowngradingApplication => (AllowDowngrade || AllowOverwrite) && UserInputVisibility == Visibility.Visible;

        public override bool CanNavigateToPrevious => !IsCollectingVersions;

        /// <summary>
        /// Next is blocked when the user's choices filter out every selected device.
        /// </summary>
        public override bool CanNavigateToNext => !IsCollectingVersions && devicesToProceedInstallOn.Count > 0;


        private bool IsCollectingVersions { get; set; }

        private bool InstallDoesNotNeedUserToChooseAction { get; set; }

        private bool InstallEntailOverWrite { get; set; }

        private bool InstallEntailDowngrade { get; set; }


        public override async Task ApplyWizardDataToPageAsync(InstallWizardState wizardState, WizardDirection direction)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(wizardState);

            cancellationTokenSource = new CancellationTokenSource();
            IsCollectingVersions = true;
            // Compared before installationAcapType is overwritten below; only a change of
            // application type resets the checkboxes.
            bool resetCheckboxes = installationAcapType != wizardState.AcapType;
            NotifyAllPropertiesChanged();

            allSelectedDevices = wizardState.AllSelectedDevices;

            // Are we back and forth with the same acap type? If so, replicate the previous actions without having to retrieve them again.
            installationAcapType = wizardState.AcapType;
            // Recorded actions are reused only for bundled applications, and only when every
            // device has recorded actions and every device has one matching this type. A local file
            // can change under the same type, so it is always queried again.
            if (wizardState.AcapType != AcapType.LocalFile
                && allSelectedDevices.All(device => device.DeviceInstallActions != null && device.DeviceInstallActions.Any())
                && allSelectedDevices.Select(device => device.DeviceInstallActions).All(deviceInstallAction => deviceInstallAction.Any(action => action.AcapType == installationAcapType)))
            {
                // Replicate the previous actions, setting if it's a install, overwrite or downgrade.
                devicesInstallAction = allSelectedDevices.SelectMany(device => device.DeviceInstallActions).Where(x => x.AcapType == installationAcapType).ToList();
            }
            else
            {
                // The token is new on each visit to the page.
                devicesInstallAction = await installActionService.GetDeviceInstallActionsAsync(
                    allSelectedDevices,
                    wizardState.AcapType,
                    wizardState.ApplicationNiceName,
                    wizardState.LocalFileVersion,
                    cancellationTokenSource.Token);
            }

            // Asses what actions the user need to take according to the policies.
            InstallDoesNotNeedUserToChooseAction = devicesInstallAction.All(x => x.Action == InstallAction.Upgrade || x.Action == InstallAction.Install || x.Action == InstallAction.Unsupported);
            InstallEntailOverWrite = devicesInstallAction.Any(x => x.Action == InstallAction.Overwrite);
            InstallEntailDowngrade = devicesInstallAction.Any(x => x.Action == InstallAction.Downgrade);

            // Must run after the three flags above are set, because it reads them.
            UpdateDevicesToProceedInstallOn();
            IsSkipped = InstallDoesNotNeedUserToChooseAction;
            if (InstallDoesNotNeedUserToChooseAction)
            {
                return; // Go to the next page.
            }

            // There are devices where the user needs to take an action.
            DowngradeCheckboxEnabled = InstallEntailDowngrade;
            OverwriteCheckboxEnabled = InstallEntailOverWrite;
            IsCollectingVersions = false;

            // The setters also recompute the device list, so clearing them here drops overwrite
            // and downgrade devices again.
            if (resetCheckboxes)
            {
                AllowDowngrade = false;
                AllowOverwrite = false;
            }

            NotifyAllPropertiesChanged();
        }

        public override void AppendToWizardData(InstallWizardState wizardState, WizardDirection direction)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(wizardState);

            // First throws if an action's DeviceId has no matching selected device.
            foreach (DeviceInstallAction deviceInstallAction in devicesInstallAction)
            {
                IList<DeviceInstallAction> deviceActions = wizardState.AllSelectedDevices
                    .First(device => device.DeviceId.Id == deviceInstallAction.DeviceId)
                    .DeviceInstallActions;

                // Record what have been done on the device.
                if (deviceActions.All(x => x.AcapType != wizardState.AcapType))
                {
                    deviceActions.Add(deviceInstallAction);
                }
                else if (wizardState.AcapType == AcapType.LocalFile) // For eap's, we need to update the latest action.
                {
                    deviceActions.Remove(deviceActions.First(c => c.AcapType == wizardState.AcapType));
                    deviceActions.Add(deviceInstallAction);
                }
            }

            // Save the devices that the install will run on.
            wizardState.DevicesToProceedInstallationOn = devicesToProceedInstallOn.Where(d => d.DeviceInstallActions.Any()).ToList();
        }

        private void UpdateDevicesToProceedInstallOn()
        {
            // Every selected device proceeds, including those marked Unsupported.
            if (InstallDoesNotNeedUserToChooseAction)
            {
                devicesToProceedInstallOn = allSelectedDevices;
                return;
            }

            var devicesToRemove = new List<int>();
            if (InstallEntailOverWrite && !AllowOverwrite)
            {
                // The user don't allow to overwrite a later version on the device and this operation will do so, so remove those devices.
                devicesToRemove.AddRange(devicesInstallAction.Where(x => x.Action == InstallAction.Overwrite).Select(y => y.DeviceId).ToList());
            }

            if (InstallEntailDowngrade && !AllowDowngrade)
            {
                // The user don't allow to downgrade and this operation will do so, so remove those devices.
                devicesToRemove.AddRange(devicesInstallAction.Where(x => x.Action == InstallAction.Downgrade).Select(y =>y.DeviceId).ToList());
            }

            // Example: with three devices, one marked Overwrite and AllowOverwrite false, two
            // devices remain.
            devicesToProceedInstallOn = allSelectedDevices.Where(x => !devicesToRemove.Contains(x.DeviceId.Id)).ToList();
        }
    }
}
