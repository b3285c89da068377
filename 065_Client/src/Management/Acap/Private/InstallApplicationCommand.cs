/*
 * Runs the install-application flow for the selected devices: it finds the devices that can hold
 * applications, lists their applications, reports devices that cannot take part, and then opens
 * the install wizard. Execute starts ExecuteAsync and hands the task to CrashOnFaulted instead of
 * awaiting it. The gathering step runs inside a progress dialog and returns an
 * ApplicationWizardParameters bundle; a null result ends the command. The wizard step merges
 * incompatible and failed devices into one invalid-device call, and opens the wizard only when
 * that call returns true. An accepted wizard starts the installation, also without awaiting it.
 */
using Telvonex.Core.Threading.CrashOnFaulted;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading;
using Telvonex.UI.Controls.Progress;
using Client.Application.Settings;
using Client.Common.Telemetering;
using Client.Management.Acap.Private.UI;
using Client.Management.Common.InvalidDevices;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.DeviceManagement.List.DeviceList.Commands;
using Client.Properties;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Acap;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.Acap.Private
{
    internal class InstallApplicationCommand : DeviceSelectionWithoutErrorsCommandBase,
        IInstallApplicationCommand
    {
        private readonly IProgressService progressService;
        private readonly IAcapInstallation acapInstallation;
        private readonly IListApplicationsService listApplicationsService;
        private readonly IDeviceApplicationFilterService applicationFilterService;
        /// <summary>
        /// Builds the wizard dialog view model from a wizard state; it is called once each time the
        /// wizard is shown.
        /// </summary>
        private readonly Func<InstallWizardState, IAcapWizardDialogViewModel> wizardDialogViewModelProvider;
        private readonly IInvalidDeviceService invalidDeviceService;

        public InstallApplicationCommand(IViewService viewService, IGeneralUserSettings generalUserSettings, IProgressService progressService,
            IAcapInstallation acapInstallation, IListApplicationsService listApplicationsService, IDeviceApplicationFilterService applicationFilterService,
            Func<InstallWizardState, IAcapWizardDialogViewModel> wizardDialogViewModelProvider, DeviceSelectionCommandParameters deviceSelectionParameters, IInvalidDeviceService invalidDeviceService)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            this.progressService = progressService;
            this.acapInstallation = acapInstallation;
            this.listApplicationsService = listApplicationsService;
            this.applicationFilterService = applicationFilterService;
            this.wizardDialogViewModelProvider = wizardDialogViewModelProvider;
            this.invalidDeviceService = invalidDeviceService;
        }

        public override void Execute(object parameter)
        {
            ExecuteAsync().CrashOnFaulted();
        }

        private async Task ExecuteAsync()
        {
            // ToList takes a fixed snapshot of the selection, so the async work does not see later
            // selection changes.
            var wizardParams = await GetWizardParametersWithProgressAsync(SelectedDevices.ToList());

            if (wizardParams is null)
            {
               return;
            }

            ShowInstallApplicationWizardForValidDevices(wizardParams.DevicesAndApplications, wizardParams.DeviceViewModels, wizardParams.CompatibleDeviceViewModels, wizardParams.DevicesSupportedAcaps);
        }

        private async Task<ApplicationWizardParameters> GetWizardParametersWithProgressAsync(IReadOnlyList<DeviceViewModel> devices)
        {
            // The progress lambda reassigns this captured list, and it is read after the progress
            // call returns, so invalid devices are shown outside the progress dialog.
            var notCompatibleDevices = new List<InvalidDeviceViewModel>();
 
            var progress = await progressService.ShowProgressWithTelemetryAsync<ApplicationWizardParameters>(Owner, async (model, ct) =>
            {
                model.Title = Resources.InstallApplicationCommand_Retrieve_Application_Information_Title;
                model.Message = Resources.AcapCompability_Description;
                // Each phase registers its own error text for Exception before making its calls:
                // first the compatibility check, then the application listing.
                model.AddErrorMessage<Exception>(Resources.AcapCompability_Failed);

                var devicesWithCapabilities = await applicationFilterService.GetApplicationCompatibleDevicesWithCapabilitiesAsync(devices, ct);

                var compatibleDeviceViewModels = devicesWithCapabilities.Keys.ToList();
                // With no compatible device, Except removes nothing, so every selected device is
                // listed with a reason taken from its network status. Returning null stops the
                // command before any wizard opens.
                if (!compatibleDeviceViewModels.Any())
                {
                    notCompatibleDevices = devices.Except(compatibleDeviceViewModels).Select(device => new InvalidDeviceViewModel(device.DisplayAddress, device.MacAddress, GetErrorMessage(device))).ToList();
                    return null;
                }

                model.Message = Resources.InstallApplicationCommand_Retrieve_Application_Information_Description;
                model.AddErrorMessage<Exception>(Resources.InstallApplicationCommand_Retrieve_Application_Information_Error);

                // Only compatible devices are asked for their installed applications.
                var ids = compatibleDeviceViewModels.Convert(device => device.DeviceId);
                var devicesAndApplications = await listApplicationsService.ListApplicationsAsync(ids, ct);

                var capabilities = devicesWithCapabilities.Values.ToList();

                // All selected devices are passed, not just the compatible ones, so the next step
                // can derive the incompatible set and find view models for any listed result.
                return new ApplicationWizardParameters(devicesAndApplications, devices, compatibleDeviceViewModels, capabilities);
            }, UserInteractionTelemetryResources.CheckingCompatibility);

            if (notCompatibleDevices.Any())
            {
                Log.Debug("No compatible devices selected");
                invalidDeviceService.ShowInvalidDevices(Owner, notCompatibleDevices, false);
            }

            return progress;
        }

        private static string GetErrorMessage(DeviceViewModel device)
        {
            // For example, NetworkStatus.NoContactWithServer gives the no-contact text. Any status
            // not matched here, including a reachable device, is reported as incompatible.
            return device.NetworkStatus switch
            {
                NetworkStatus.NotAccessible => Resources.Device_StatusDescription_NotAccessible,
                NetworkStatus.NoContactWithServer => Resources.Device_StatusDescription_NoContactWithServer,
                _ => Resources.InstallAcapCommand_IncompatibleDevice
            };
        }

        private void ShowInstallApplicationWizardForValidDevices(IReadOnlyList<DeviceAcapsDto> devicesAndApplications, IReadOnlyList<DeviceViewModel> deviceViewModels, IReadOnlyList<DeviceViewModel> compatibleDeviceViewModels, IReadOnlyList<AcapCapabilityDto> devicesSupportedAcaps)
        {
            Parameter.RequiresNotNull(deviceViewModels, nameof(deviceViewModels));
            Parameter.RequiresNotNull(devicesSupportedAcaps, nameof(devicesSupportedAcaps));
            
            // This sequence is the selected devices minus the compatible ones. It is lazy and is
            // evaluated only when ShowInvalidDevices enumerates it.
            var notCompatibleDevices = deviceViewModels.Except(compatibleDeviceViewModels).Select(device => new InvalidDeviceViewModel(device.DisplayAddress, device.MacAddress, GetErrorMessage(device)));

            // ToList materializes the wizard devices because the list is both tested with Any and
            // handed to the wizard state.
            var wizardDevices = applicationFilterService.GetConnectableDevices(devicesAndApplications)
                .Select(device => CreateWizardDevice(deviceViewModels, device, devicesSupportedAcaps))
                .ToList();

            // Devices whose listing did not succeed become invalid entries;
            // CreateInvalidDeviceViewModel throws for any result code it does not map.
            var failedDevices = applicationFilterService.GetNotConnectableDevices(devicesAndApplications)
                .Select(device => CreateInvalidDeviceViewModel(deviceViewModels, device));

            var allFailedDevices = notCompatibleDevices.Concat(failedDevices);

            // The third argument tells the dialog whether any device is left to install on. A
            // false return ends the command without opening the wizard.
            var isAnyDeviceToInstallApp = invalidDeviceService.ShowInvalidDevices(Owner, allFailedDevices, wizardDevices.Any());

            if (!isAnyDeviceToInstallApp)
            {
                return;
            }

            ShowInstallApplicationWizard(wizardDevices);
        }

        private void ShowInstallApplicationWizard(IList<InstallWizardDevice> wizardDevices)
        {
            var state = new InstallWizardState(wizardDevices);
            var wizardDialogViewModel = wizardDialogViewModelProvider(state);
            var dialogResult = ViewService.ShowDialog<AcapWizardDialog>(Owner, wizardDialogViewModel);

            // dialogResult is a nullable bool, and null is not equal to false, so only an explicit
            // false skips the installation.
            if (dialogResult == false)
            {
                return;
            }

            // The state is read back from the view model after the dialog closes. InstallAsync is
            // not awaited; its task goes to CrashOnFaulted.
            var wizardState = wizardDialogViewModel.InstallWizardState;
            acapInstallation.InstallAsync(wizardState, Owner).CrashOnFaulted();
        }

        private static InvalidDeviceViewModel CreateInvalidDeviceViewModel(IEnumerable<DeviceViewModel> localSelectedDevices, DeviceAcapsDto device)
        {
            // First throws if no selected view model has the DTO's DeviceId and ServerId.
            var deviceViewModel = localSelectedDevices.First(vm => IsSameDevice(vm.DeviceId, device));
            // InvalidRequest and NotConnected both give the not-accessible text, and
            // InvalidStateDeviceInUse gives the credentials-mismatch text. Any other code throws
            // the exception built by Asserter.FailException.
            var errorMessage = device.ResultCode switch
            {
                ResultCode.InvalidRequest => Resources.Device_StatusDescription_NotAccessible,
                ResultCode.InvalidStateDeviceInUse => Resources.Device_StatusDescription_CredentialsMismatch,
                ResultCode.NotConnected => Resources.Device_StatusDescription_NotAccessible,
                _ => throw Asserter.FailException($"Unknown result code: {device.ResultCode}")
            };
            return new InvalidDeviceViewModel(deviceViewModel.Address, deviceViewModel.MacAddress, errorMessage);
        }

        private static InstallWizardDevice CreateWizardDevice(IEnumerable<DeviceViewModel> localSelectedDevices, DeviceAcapsDto device, IEnumerable<AcapCapabilityDto> devicesSupportedAcaps)
        {
            var deviceViewModel = localSelectedDevices.First(viewModel => IsSameDevice(viewModel.DeviceId, device));
            // This relies on each listed device having a capability entry with the same Id and
            // ServerId; First throws otherwise.
            var capability = devicesSupportedAcaps.First(a => IsSameDevice(a.DeviceId, device));
            var supportedAcaps = capability.SupportedAcaps;
            var deviceArchitecture = capability.Architecture;

            return new InstallWizardDevice(deviceViewModel.DeviceId, deviceViewModel.DisplayAddressString, deviceViewModel.MacAddress, deviceArchitecture, capability.SupportsAcaps, supportedAcaps, device.AcapData);
        }

        /// <summary>
        /// Compares IdDto.Id with DeviceAcapsDto.DeviceId, plus ServerId, because the DTO carries
        /// its id fields separately.
        /// </summary>
        private static bool IsSameDevice(IdDto first, DeviceAcapsDto second)
        {
            return first.Id == second.DeviceId && first.ServerId == second.ServerId;
        }

        /// <summary>
        /// Carries the progress step's results to the wizard step. DeviceViewModels holds every
        /// selected device, CompatibleDeviceViewModels only those that support applications, and
        /// DevicesSupportedAcaps their capabilities, taken from the same dictionary as the
        /// compatible keys.
        /// </summary>
        private class ApplicationWizardParameters
        {
            public ApplicationWizardParameters(IReadOnlyList<DeviceAcapsDto> devicesAndApplications, IReadOnlyList<DeviceViewModel> deviceViewModels, IReadOnlyList<DeviceViewModel> compatibleDeviceViewModels, IReadOnlyList<AcapCapabilityDto> devicesSupportedAcaps)
            {
                DevicesAndApplications = devicesAndApplications;
                DeviceViewModels = deviceViewModels;
                CompatibleDeviceViewModels = compatibleDeviceViewModels;
                DevicesSupportedAcaps = devicesSupportedAcaps;
            }

            public IReadOnlyList<DeviceAcapsDto> DevicesAndApplications { get; }
            public IReadOnlyList<DeviceViewModel> DeviceViewModels { get; }
            public IReadOnlyList<DeviceViewModel> CompatibleDeviceViewModels { get; }
            public IReadOnlyList<AcapCapabilityDto> DevicesSupportedAcaps { get; }
        }
    }
}
