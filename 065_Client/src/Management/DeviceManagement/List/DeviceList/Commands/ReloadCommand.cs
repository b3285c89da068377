/*
 * Reloads the selected devices inside a progress dialog. Devices whose network status is
 * Conflicting are left out in both CanExecute and ExecuteAsync, so the command is enabled only
 * when at least one non-conflicting device is selected. ExecuteAsync shows the invalid-device
 * dialog for the whole selection. If the user accepts, it sends all remaining devices to the
 * reload facade in one call with the dialog's cancellation token.
 */
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.Core.Threading;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Application.Settings;
using Client.Common.Telemetering;
using Client.Management.Common.InvalidDevices;
using Client.Properties;
using System;
using System.Linq;
using WindowsClientApi.DeviceHandling.Reload;
using ManageableDeviceDto = WindowsClientApi.DeviceHandling.Devices.ManageableDeviceDto;

namespace Client.Management.DeviceManagement.List.DeviceList.Commands
{
    internal class ReloadCommand : DeviceSelectionCommandBase
    {
        private readonly IInvalidDeviceService invalidDeviceService;
        private readonly IProgressService progressService;
        private readonly IReloadFacade reloadFacade;

        public ReloadCommand(IViewService viewService,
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
            // An empty selection gives false, as does a selection made only of conflicting
            // devices.
            return SelectedDevices.Any(d => d.NetworkStatus != WindowsClientApi.DeviceHandling.Devices.NetworkStatus.Conflicting);
        }

        public override void Execute(object parameter)
        {
            ExecuteAsync().CrashOnFaulted();
        }

        internal async Task ExecuteAsync()
        {
            // ToList fixes the device set once, so the Any check and the reload both see the same
            // list.
            var devices = SelectedDevices.Where(device => device.NetworkStatus != WindowsClientApi.DeviceHandling.Devices.NetworkStatus.Conflicting)
                .Select(device => device.Device).ToList();
            // The && short-circuits, so the dialog is never shown when every device is
            // conflicting. The full selection, conflicting devices included, goes to
            // ShowInvalidDevicesIfAny.
            if (devices.Any() && invalidDeviceService.ShowInvalidDevicesIfAny(Owner, SelectedDevices))
            {
                await ReloadAsync(devices);
            }
        }

        private Task ReloadAsync(IEnumerable<ManageableDeviceDto> devices)
        {
           return progressService.ShowProgressWithTelemetryAsync(Owner, TimeSpan.Zero, (model, ct) =>
            {
                model.Title = Resources.Device_Reload_Title;
                model.Message = Resources.Device_Reload;
                model.AddErrorMessage<Exception>(Resources.Device_Reload_Failed);

                // The progress dialog's token ct is passed to the facade along with the ids.
                return reloadFacade.ReloadAsync(ToIdDtos(devices), ct);
            }, UserInteractionTelemetryResources.ReloadingDevices);
        }
    }
}
