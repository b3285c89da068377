/*
 * Switches the selected devices to hostname-based communication as a job run under a progress
 * dialog. ExecuteAsync keeps only connectable devices of the two listed protocol kinds and shows
 * the rest in the invalid-device dialog. It then shows a maintenance warning. Only when both
 * dialogs are accepted and a valid device remains does it start one job for all of them through
 * the communication facade. Refusing either dialog ends the command without touching any device.
 */
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Application.Settings;
using Client.Common.Telemetering;
using Client.Management.Common.InvalidDevices;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.DeviceManagement.List.DeviceList.Commands
{
    /// <summary>
    /// Switching communication mode to Hostname will result in using hostname and not use or generate ip-addresses anymore.
    /// </summary>
    internal class SwitchCommunicationModeToHostnameCommand : DeviceSelectionWithoutErrorsCommandBase
    {
        private readonly IInvalidDeviceService invalidDeviceService;
        private readonly IProgressService progressService;
        private readonly IDeviceCommunicationFacade deviceCommunicationFacade;
        private readonly IDeviceFilterService deviceFilterService;

        public SwitchCommunicationModeToHostnameCommand(
            IViewService viewService,
            IGeneralUserSettings generalUserSettings,
            IInvalidDeviceService invalidDeviceService,
            IProgressService progressService,
            IDeviceCommunicationFacade deviceCommunicationFacade,
            DeviceSelectionCommandParameters deviceSelectionParameters,
            IDeviceFilterService deviceFilterService)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            this.invalidDeviceService = invalidDeviceService;
            this.progressService = progressService;
            this.deviceCommunicationFacade = deviceCommunicationFacade;
            this.deviceFilterService = deviceFilterService;
        }

        public override void Execute(object parameter)
        {
            // The flow is not awaited here, and its task goes to CrashOnFaulted.
            ExecuteAsync().CrashOnFaulted();
        }

        internal async Task ExecuteAsync()
        {
            // Unlike the factory reset, no extra support check is passed to the filter.
            var validDevices = deviceFilterService.GetConnectableVapixOrVapixWopDevices(SelectedDevices);
            var invalidDevices = SelectedDevices.Except(validDevices);
            // A false result means the user stopped. The third argument says whether any device
            // can still be switched.
            if (!invalidDeviceService.ShowInvalidDevices(Owner, invalidDevices, validDevices.Any()))
            {
                return;
            }

            // The warning is told whether exactly one device is affected. With no valid devices it
            // is still shown, and the Any check below then does nothing.
            if (!ShowMaintenanceWarning(validDevices.Count == 1))
            {
                return;
            }

            if (validDevices.Any())
            {
                await progressService.ShowProgressWithTelemetryAsync(Owner, (model, ct) =>
                {
                    model.Title = Resources.SwitchCommunicationMode_Progress_Title;
                    model.Message = Resources.SwitchCommunicationMode_Progress_Message;
                    model.AddErrorMessage<Exception>(Resources.SwitchCommunicationMode_Progress_Failed);

                    // The device DTOs are projected inside the lambda, so this runs only when the
                    // progress service invokes it. All devices then go to the facade in one call
                    // with the dialog's token.
                    var deviceDtos = validDevices.Select(d => d.Device);
                    return deviceCommunicationFacade.StartSwitchCommunicationModeToHostnameJobAsync(ToIdDtos(deviceDtos), true, ct);
                }, UserInteractionTelemetryResources.StartingSwitchCommunicationModeToHostnameTask);
            }
        }
    }
}
