/*
 * Installs an application on the selected devices in a chain of steps that runs under a progress
 * dialog. ExecuteAsync keeps only the devices the filter service reports as compatible, then asks
 * the list service for the applications on each of them. The results are split into connectable
 * and not connectable devices. Every skipped device is shown with a reason in the invalid device
 * dialog, and the wizard opens only if that dialog returns true. A wizard that is not closed with
 * false passes its final state to the installation service. Owner, SelectedDevices and ViewService
 * come from the base class.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Management.Acap.Private;
using Client.Management.Acap.Private.UI;
using Client.Management.Common.InvalidDevices;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Acap;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.Acap
{
    internal class InstallApplicationCommand : DeviceSelectionWithoutErrorsCommandBase, IInstallApplicationCommand
    {
        private readonly IProgressService progressService;
        private readonly IAcapInstallation acapInstallation;
        private readonly IListApplicationsService listApplicationsService;
        private readonly IDeviceApplicationFilterService filterService;
        /// <summary>
        /// Builds a new wizard view model from each run's initial state.
        /// </summary>
        private readonly System.Func<InstallWizardState, IAcapWizardDialogViewModel> wizardDialogViewModelProvider;
        private readonly IInvalidDeviceService invalidDeviceService;

        public InstallApplicationCommand(
            IViewService viewService,
            IProgressService progressService,
            IAcapInstallation acapInstallation,
            IListApplicationsService listApplicationsService,
            IDeviceApplicationFilterService filterService,
            System.Func<InstallWizardState, IAcapWizardDialogViewModel> wizardDialogViewModelProvider,
            
            DeviceSelectionCommandParameters deviceSelectionParameters,
            IInvalidDeviceService invalidDeviceService)
            : base(viewService, deviceSelectionParameters)
        {
            // Only these four dependencies are checked here; the view service and selection
            // parameters go to the base constructor.
            Parameter.RequiresNotNull(acapInstallation);
            Parameter.RequiresNotNull(listApplicationsService);
            Parameter.RequiresNotNull(filterService);
            Parameter.RequiresNotNull(wizardDialogViewModelProvider);
            
            this.progressService = progressService;
            this.acapInstallation = acapInstallation;
            this.listApplicationsService = listApplicationsService;
            this.filterService = filterService;
            this.wizardDialogViewModelProvider = wizardDialogViewModelProvider;
            this.invalidDeviceService = invalidDeviceService;
        }

        public override void Execute(object parameter)
        {
            // Execute returns at once; the work runs as a task that is handed to FailOnFaulted
            // instead of being awaited.
            ExecuteAsync().FailOnFaulted();
        }
        
        private Task ExecuteAsync()
        {
            return this.progressService.ShowProgressAsync(
                this.Owner,
                async (model, ct) =>
                {
                    model.Title = Properties.Resources.InstallApplicationCommand_Retrieve_Application_Information_Title;
                    model.Message = Properties.Resources.AcapCompability_Description;
                    model.AddErrorMessage<System.Exception>(Properties.Resources.AcapCompability_Failed);

                    // Copies the selection once, so the compatibility check, the invalid list and
                    // the view model lookups all work on the same devices.
                    var localSelectedDevices = this.SelectedDevices.ToList();
                    var devices = await this.filterService.GetApplicationCompatibleDevicesAsync(this.Owner, localSelectedDevices, ct);

                    // With no compatible device, Except removes nothing, so every selected device
                    // goes into the invalid list; the wizard is not offered and the command ends.
                    if (!devices.Any())
                    {
                        var invalidDevices = localSelectedDevices.Except(devices).Select(
                            device => new InvalidDeviceViewModel(device.DisplayAddress, device.SerialNumber, GetErrorMessage(device)));
                        model.Hide();
                        this.invalidDeviceService.ShowInvalidDevices(this.Owner, invalidDevices, false);
                        return;
                    }
                    // The progress text and error text switch to the application listing stage.
                    model.Message = Properties.Resources.InstallApplicationCommand_Retrieve_Application_Information_Description;
                    model.AddErrorMessage<System.Exception>(Properties.Resources.InstallApplicationCommand_Retrieve_Application_Information_Error);

                    // Only the ids of compatible devices are sent to the list service.
                    var deviceIds = devices.Select(device => device.DeviceId).ToList();
                    var devicesAndApplications = await this.listApplicationsService.ListApplicationsAsync(this.Owner, deviceIds, ct);
                    model.Hide();
                    this.ShowInstallApplicationWizardForValidDevices(devicesAndApplications, localSelectedDevices, devices);
                });
        }

        /// <summary>
        /// Devices without contact get the no-contact text; any other excluded device is reported
        /// as incompatible.
        /// </summary>
        private static string GetErrorMessage(DeviceViewModel device)
        {
            if (device.NetworkStatus == NetworkStatus.WithoutContact)
            {
                return Resources.Device_StatusDescription_NoContactWithServer;
            }

            return Properties.Resources.InstallAcapCommand_IncompatibleDevice;
        }

        private void ShowInstallApplicationWizardForValidDevices(
            IEnumerable<DeviceApplicationsDto> devicesAndApplications,
            IEnumerable<DeviceViewModel> deviceViewModels,
            IEnumerable<DeviceViewModel> compatibleDeviceViewModels)
        {
            // If no application data comes back, neither the invalid list nor the wizard is shown.
            if (!devicesAndApplications.Any())
            {
                return;
            }

            var invalidDevices = deviceViewModels.Except(compatibleDeviceViewModels).Select(
                device => new InvalidDeviceViewModel(device.DisplayAddress, device.SerialNumber, GetErrorMessage(device)));

            // Each connectable result is matched back to its selected view model to get the id,
            // display address and serial number.
            var wizardDevices = this.filterService.GetConnectableDevices(devicesAndApplications)
                .Select(device => CreateWizardDevice(deviceViewModels, device)).ToList();

            var notConnectableDevices = this.filterService.GetNotConnectableDevices(devicesAndApplications)
                .Select(device => CreateInvalidDeviceViewModel(deviceViewModels, device));
            // Excluded devices come from two sources: selected devices that failed the
            // compatibility check, and compatible devices whose listing came back not connectable.
            var invalidDeviceViewModels = invalidDevices.Concat(notConnectableDevices);

            // The flag tells whether any connectable device exists; the wizard opens only when
            // this call returns true.
            if (this.invalidDeviceService.ShowInvalidDevices(this.Owner, invalidDeviceViewModels, wizardDevices.Any()))
            {
                this.ShowInstallApplicationWizard(wizardDevices);
            }
        }

        private void ShowInstallApplicationWizard(IList<InstallWizardDevice> wizardDevices)
        {
            var installWizardState = new InstallWizardState(wizardDevices);
            var viewModel = this.wizardDialogViewModelProvider(installWizardState);
            // ShowDialog gives a nullable bool, so only an explicit false stops here; true or null
            // both go on to installation.
            if (this.ViewService.ShowDialog<AcapWizardDialog>(this.Owner, viewModel) == false)
            {
                return;
            }
            // The state is read back from the view model, which holds whatever the wizard left in
            // it.
            var wizardState = viewModel.InstallWizardState;
            this.acapInstallation.InstallAsync(wizardState, this.Owner).FailOnFaulted();
        }

        private static InvalidDeviceViewModel CreateInvalidDeviceViewModel(
            IEnumerable<DeviceViewModel> localSelectedDevices,
            DeviceApplicationsDto device)
        {

            // First throws InvalidOperationException if the result matches no selected device, so
            // each result must come from one of them.
            var deviceViewModel = localSelectedDevices.First(vm => IsSameDevice(vm, device));

            string error;
            // SSL errors are shown with the same text as an inaccessible device; any result code
            // not listed here throws the exception built by Asserter.FailException.
            switch (device.ResultCode)
            {
                case ResultCode.NotAccessible: error = Resources.Device_StatusDescription_NotAccessible; break;
                case ResultCode.CredentialsMismatch: error = Resources.Device_StatusDescription_CredentialsMismatch; break;
                case ResultCode.SslError: error = Resources.Device_StatusDescription_NotAccessible; break;
                default: throw Asserter.FailException($"Unknown result code: {device.ResultCode}");
            }

            return new InvalidDeviceViewModel(deviceViewModel.Address, deviceViewModel.SerialNumber, error);
        }

        private static InstallWizardDevice CreateWizardDevice(
            IEnumerable<DeviceViewModel> localSelectedDevices, 
            DeviceApplicationsDto device)
        {
            var deviceViewModel = localSelectedDevices.First(viewModel => IsSameDevice(viewModel, device));
            return new InstallWizardDevice(
                deviceViewModel.DeviceId, 
                deviceViewModel.DisplayAddressString, 
                deviceViewModel.SerialNumber,
                device.ApplicationNames);
        }

        /// <summary>
        /// The id is compared together with the server id, so device 5 on server A and device 5 on
        /// server B are different devices.
        /// </summary>
        private static bool IsSameDevice(DeviceViewModel first, DeviceApplicationsDto second)
        {
            return first.DeviceId.Id == second.DeviceId && first.DeviceId.ServerId == second.ServerId;
        }
    }
}
