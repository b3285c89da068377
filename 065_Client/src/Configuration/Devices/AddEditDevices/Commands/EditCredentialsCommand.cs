/*
 * Lets the user set one user name and password for several selected devices at once. Devices whose
 * network status is Error are left out both when deciding whether the command is enabled and when
 * collecting ids. The remaining devices are fetched from the server behind a progress dialog,
 * invalid devices are reported, and the credentials dialog is shown. Only when that dialog is
 * confirmed are the edited devices sent back through the inherited update step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Management.Common.InvalidDevices;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices.Obsolete;
using IDeviceFacade = WindowsClientApi.DeviceHandling.Devices.IDeviceFacade;
using NetworkStatus = WindowsClientApi.DeviceHandling.Devices.NetworkStatus;

namespace Client.Configuration.Devices.AddEditDevices.Commands
{
    /// <summary>
    /// Command to edit device credentials
    /// </summary>
    public class EditCredentialsCommand : UpdateConfigurableDevicesCommand
    {
        private readonly IInvalidDeviceService invalidDeviceService;
        /// <summary>
        /// Evaluated afresh on every call, so CanExecute and each step of ExecuteAsync see the
        /// selection as it is at that moment.
        /// </summary>
        private readonly Func<IEnumerable<DeviceViewModel>> selectedDevices;

        /// <summary>
        /// Creates the edit credentials command with default services.
        /// </summary>
        public EditCredentialsCommand(
            ViewModelBase owner,
            Func<IEnumerable<DeviceViewModel>> selectedDevices)
            : this(
                ServiceLocator.Get<IViewService>(),
                ServiceLocator.Get<IInvalidDeviceService>(),
                owner,
                selectedDevices,
                ServiceLocator.Get<IDeviceFacade>(),
                ServiceLocator.Get<IProgressService>())
        {
        }

        /// <summary>
        /// Creates the edit credentials command.
        /// </summary>
        public EditCredentialsCommand(
            IViewService viewService,
            IInvalidDeviceService invalidDeviceService,
            ViewModelBase owner,
            Func<IEnumerable<DeviceViewModel>> selectedDevices,
            IDeviceFacade deviceFacade,
            IProgressService progressService)
            : base(viewService, deviceFacade, owner, progressService)
        {
            Parameter.RequiresNotNull(selectedDevices, nameof(selectedDevices));
            this.invalidDeviceService = invalidDeviceService;
            this.selectedDevices = selectedDevices;
        }

        /// <summary> Determines whether the command can execute in its current state. </summary>
        public override bool CanExecute(object parameter)
        {
            // Enabled when at least one selected device is not in Error; an empty selection, or
            // one where every device is in Error, disables it.
            return this.selectedDevices().Any(d => d.NetworkStatus != NetworkStatus.Error);
        }

        /// <summary> Defines the method to be called when the command is invoked. </summary>
        public override void Execute(object parameter)
        {
            // Starts the async work without awaiting it, so Execute returns at the first await;
            // FailOnFaulted is attached to the returned task.
            ExecuteAsync().FailOnFaulted();
        }

        /// <summary> Defines the method to be called when the command is invoked. </summary>
        internal async Task ExecuteAsync()
        {
            PageTelemetry.CommandExecuted(this);
            Log.Info("ControlEvent - Edit devices credentials.");

            // Example: three selected devices with one in Error yield two ids, and only those two
            // are fetched.
            IList<IdDto> deviceIds = this.selectedDevices()
                .Where(device => device.NetworkStatus != NetworkStatus.Error)
                .Select(device => device.DeviceId).ToList();

            var devices = await this.GetDevicesAsync(deviceIds);
            // The && chain keeps the order: an empty fetch stops before the invalid-device check,
            // a false from that check stops before the dialog, and a cancelled dialog stops before
            // any update. The emptiness test also guarantees that First() in OpenCredentialsDialog
            // has an element.
            if (devices.Any()
                && this.invalidDeviceService.ShowInvalidDevicesIfAny(this.Owner, this.selectedDevices())
                && this.OpenCredentialsDialog(devices))
            {
                await this.UpdateDevicesAsync(devices);
            }
        }

        private bool OpenCredentialsDialog(IEnumerable<ConfigurableDeviceDto> devices)
        {
            var viewModel = new DeviceCredentialsDialogViewModel(false, false);
            // Only the first device's user name is prefilled; on OK the single entered user name
            // and password overwrite those of every fetched device.
            viewModel.UserName = devices.First().UserName;

            bool? dialogResult = this.ViewService.ShowDialog<DeviceCredentialsDialog>(this.Owner, viewModel);
            if (dialogResult == true)
            {
                foreach (var deviceDto in devices)
                {
                    deviceDto.UserName = viewModel.UserName;
                    deviceDto.Password = viewModel.Password;
                }
                return true;
            }

            return false;
        }
    }
}
