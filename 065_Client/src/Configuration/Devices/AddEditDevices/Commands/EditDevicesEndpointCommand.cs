/*
 * Lets the user edit the network address and port of one selected device. The command is enabled
 * while any selected device has contact with its server. On execution it collects the selected
 * device ids and refuses with a message box if there is more than one. Otherwise it loads the
 * configurable device records through the inherited GetDevicesAsync and shows the address-and-port
 * dialog in edit mode. Only when the dialog is confirmed does it pass the dialog's devices to the
 * inherited UpdateDevicesAsync. The selection delegate is called again on each use, so it always
 * sees the current selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Common.UI.Dialogs;
using Client.Management.Common.InvalidDevices;
using Client.Management.WorkspaceCameraManagement;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Common.Mail;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.Devices.Obsolete;
using WindowsClientApi.Video.Cameras;

namespace Client.Configuration.Devices.AddEditDevices.Commands
{
    public class EditDevicesEndpointCommand : UpdateConfigurableDevicesCommand

    {
        /// <summary>
        /// Kept as a delegate rather than a list, so CanExecute and ExecuteAsync each read the
        /// selection as it is at that moment.
        /// </summary>
        readonly Func<IEnumerable<DeviceViewModel>> selectedDevices;

        /// <summary>
        /// Resolves the view, device and progress services from the service locator and hands them
        /// to the full constructor.
        /// </summary>
        public EditDevicesEndpointCommand(
            ViewModelBase owner,
            Func<IEnumerable<DeviceViewModel>> selectedDevices) :
            this(
                ServiceLocator.Get<IViewService>(),
                owner,
                selectedDevices,
                ServiceLocator.Get<IDeviceFacade>(),
                ServiceLocator.Get<IProgressService>())
        {
        }



        public EditDevicesEndpointCommand(
            IViewService viewService,
            ViewModelBase owner,
            Func<IEnumerable<DeviceViewModel>> selectedDevices,
            IDeviceFacade deviceFacade,
            IProgressService progressService) : base(viewService, deviceFacade, owner, progressService)
        {
            Parameter.RequiresNotNull(selectedDevices);
            this.selectedDevices = selectedDevices;
        }


        public override bool CanExecute(object parameter)
        {
            // An empty selection gives false. Two reachable devices still enable the command; the
            // single-device rule is only enforced later, in ExecuteAsync.
            return selectedDevices().Any(d => d.NetworkStatus != NetworkStatus.NoContactWithServer);
        }

        public override void Execute(object parameter)
        {
            // The asynchronous work is started without being awaited. ExecuteAsync is internal, so
            // it can also be awaited directly.
            ExecuteAsync().FailOnFaulted();
        }

        internal async Task ExecuteAsync()
        {
            PageTelemetry.CommandExecuted(this);

            Log.Info("ControlEvent - Edit devices.");

            // Ids come from every selected device, including ones without server contact that
            // CanExecute ignored.
            IList<IdDto> idDtos = selectedDevices().Select(device => device.DeviceId).ToList();

            // With two devices selected, only the warning is shown and nothing is loaded or
            // updated.
            if (idDtos.Count() > 1)
            {
                ViewService.ShowMessageBox(Owner, Resources.EnterDeviceAddress_SingleDeviceOnly, Resources.EnterDeviceAddress_Title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
            else
            {
                IEnumerable<ConfigurableDeviceDto> devices = await GetDevicesAsync(idDtos);
                // If no records come back, the dialog is not opened and no update is attempted.
                if (devices.Any())
                {
                    devices = OpenAddressAndPortDialog(devices);
                    // A null value means the dialog was not confirmed, so nothing is saved.
                    if (devices != null)
                    {
                        await UpdateDevicesAsync(devices);
                    }
                }
            }
        }

        IEnumerable<ConfigurableDeviceDto> OpenAddressAndPortDialog(IEnumerable<ConfigurableDeviceDto> devices)
        {
            var dialogModel = new DeviceAddressAndPortDialogViewModel(AddOrEditMode.Edit, devices)
            {
                Title = Resources.EditDevicesCommand_EditTitle
            };

            bool? okClicked = ViewService.ShowDialog<DeviceAddressAndPortDialog>(Owner, dialogModel);
            // ShowDialog returns a nullable bool; a null result counts as a cancel.
            if (okClicked ?? false)
            {
                return dialogModel.Devices;
            }
            return null;
        }
    }
}
