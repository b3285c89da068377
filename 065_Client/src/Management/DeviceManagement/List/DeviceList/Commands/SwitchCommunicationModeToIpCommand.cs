/*
 * Switches the communication mode of the selected devices to IP. Execute starts the async flow and
 * passes the task to CrashOnFaulted instead of awaiting it. The flow filters the selection down to
 * connectable devices, lets the user review the rejected ones, and asks the user to confirm a
 * maintenance warning. It then starts a device job behind a progress dialog that records
 * telemetry.
 */
using System;
using System.Linq;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Application.Settings;
using Client.Common.Telemetering;
using Client.Management.Common.InvalidDevices;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;
using System.Threading.Tasks;

using Telvonex.Core.Threading.CrashOnFaulted;

namespace Client.Management.DeviceManagement.List.DeviceList.Commands
{
    internal class SwitchCommunicationModeToIpCommand : DeviceSelectionWithoutErrorsCommandBase
    {
        private readonly IInvalidDeviceService invalidDeviceService;
        private readonly IProgressService progressService;
        private readonly IDeviceCommunicationFacade deviceCommunicationFacade;
        private readonly IDeviceFilterService deviceFilterService;

        public SwitchCommunicationModeToIpCommand(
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
            ExecuteAsync().CrashOnFaulted();
        }

        internal async Task ExecuteAsync()
        {
            var validDevices = deviceFilterService.GetConnectableVapixOrVapixWopDevices(SelectedDevices);
            // Every selected device that fails the filter goes into the invalid set shown to the
            // user.
            var invalidDevices = SelectedDevices.Except(validDevices);

            // A false result from the dialog cancels the command. The third argument tells the
            // dialog whether any valid device remains; for example, if three devices are selected
            // and none qualify, it passes false.
            if (!invalidDeviceService.ShowInvalidDevices(Owner, invalidDevices, validDevices.Any()))
            {
                return;
            }

            // The warning is told whether exactly one valid device is affected.
            if (!ShowMaintenanceWarning(validDevices.Count == 1))
            {
                return;
            }

            // If no device is valid but both dialogs were accepted, no job is started.
            if (validDevices.Any())
            {
                await progressService.ShowProgressWithTelemetryAsync(
                    Owner,
                    (model, ct) =>
                    {
                        model.Title = Resources.SwitchCommunicationMode_Progress_Title;
                        model.Message = Resources.SwitchCommunicationMode_Progress_Message;
                        model.AddErrorMessage<Exception>(Resources.SwitchCommunicationMode_Progress_Failed);
                        // The job receives ID DTOs for the valid devices, a fixed true flag, and
                        // the progress dialog's cancellation token. Any exception causes the
                        // registered failure message to be shown.
                        return deviceCommunicationFacade.StartSwitchCommunicationModeToIpJobAsync(
                            ToIdDtos(validDevices.Select(d => d.Device)),
                            true,
                            ct);
                    },
                    UserInteractionTelemetryResources.StartingSwitchCommunicationModeToIpTask);
            }
        }
    }
}
