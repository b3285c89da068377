/*
 * Command that reloads the selected devices. It is enabled while at least one selected device has
 * contact. Running it skips devices with no contact and lets the invalid device service veto the
 * action for the whole selection. It then asks the reload facade to reload the remaining devices
 * under a progress dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Common;
using Client.Management.Common.InvalidDevices;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.Reload;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands
{
    internal class ReloadCommand : DeviceSelectionCommandBase
    {
        private readonly IInvalidDeviceService invalidDeviceService;
        private readonly IProgressService progressService;
        private readonly IReloadFacade reloadFacade;

        public ReloadCommand(
            IViewService viewService,
            IGeneralUserSettings generalUserSettings,
            IInvalidDeviceService invalidDeviceService,
            IProgressService progressService,
            IReloadFacade reloadFacade,
            DeviceSelectionCommandParameters deviceSelectionParameters)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            this.invalidDeviceService = invalidDeviceService;
            this.progressService = progressService;
            this.reloadFacade = reloadFacade;
        }

        public override bool CanExecute(object parameter)
        {
            // For example, a selection of three devices where only one has NoContact is enabled,
            // but a selection where all three have NoContact is not.
            return SelectedDevices.Any(d => d.NetworkStatus != NetworkStatus.NoContact);
        }

        public override void Execute(object parameter)
        {
            // Execute cannot await, so the task is handed to FailOnFaulted. ExecuteAsync returns
            // the task for callers that can await it.
            ExecuteAsync().FailOnFaulted();
        }

        internal async Task ExecuteAsync()
        {
            PageTelemetry.CommandExecuted(this);

            var devices = SelectedDevices
                .Where(device => device.NetworkStatus != NetworkStatus.NoContact)
                .Select(device => device.Device)
                .ToList();

            // Because of the && order, the invalid device check is skipped and nothing happens
            // when every selected device lacks contact. The check itself sees the full selection,
            // including the devices with no contact.
            if (devices.Any() && invalidDeviceService.ShowInvalidDevicesIfAny(Owner, SelectedDevices))
            {
                await ReloadAsync(devices);
            }
        }

        private Task ReloadAsync(IEnumerable<ManageableDeviceDto> devices)
        {
            var timeSpan = TimeSpan.Zero;

            return progressService.ShowProgressAsync(Owner, timeSpan, (model, ct) =>
            {
                model.Title = Resources.Device_Reload_Title;
                model.Message = Resources.Device_Reload;
                model.AddErrorMessage<Exception>(Resources.Device_Reload_Failed);

                // The base class helper turns the device DTOs into id DTOs before the call, and
                // the progress dialog's cancellation token is passed through.
                return reloadFacade.ReloadAsync(ToIdDtos(devices), ct);
            });
        }
    }
}
