/*
 * Factory-resets the selected devices after two confirmations. Devices that are not connectable
 * are split off and reported through the invalid-device service, and then a Yes/No warning is
 * shown. A reset job for the remaining devices starts under a progress view only when both steps
 * are accepted and at least one device remains. Each cancel path writes a log line.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Common;
using Client.Management.Common.InvalidDevices;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands;
using Client.Properties;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.FactoryReset;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands
{
    internal class FactoryResetCommand : DeviceSelectionWithoutErrorsCommandBase
    {
        private readonly IDeviceFilterService filterService;
        private readonly IInvalidDeviceService invalidDeviceService;
        private readonly IProgressService progressService;
        private readonly IFactoryResetFacade factoryResetFacade;

        public FactoryResetCommand(IViewService viewService, IGeneralUserSettings generalUserSettings, IDeviceFilterService filterService, DeviceSelectionCommandParameters deviceSelectionParameters, IInvalidDeviceService invalidDeviceService, IProgressService progressService, IFactoryResetFacade factoryResetFacade)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            Parameter.RequiresNotNull(filterService, nameof(filterService));

            this.filterService = filterService;
            this.invalidDeviceService = invalidDeviceService;
            this.progressService = progressService;
            this.factoryResetFacade = factoryResetFacade;
        }

        public override void Execute(object parameter)
        {
            // Execute only starts the asynchronous flow and returns; the task goes to
            // FailOnFaulted instead of being awaited.
            ExecuteAsync().FailOnFaulted();
        }

        private async Task ExecuteAsync()
        {
            PageTelemetry.CommandExecuted(this);
            Log.Info("ControlEvent - Factory Reset");

            var devices = filterService.GetConnectableVapixDevices(SelectedDevices);
            // Every selected device not returned as connectable counts as invalid and is listed to
            // the user.
            var invalidDevices = SelectedDevices.Except(devices);

            if (!invalidDeviceService.ShowInvalidDevices(Owner, invalidDevices, devices.Any()))
            {
                Log.Info("ControlEvent - Canceled");
                return;
            }

            // Only a Yes answer continues; No or closing the box logs a cancel and stops.
            if (!ShowFactoryResetWarning())
            {
                Log.Info("ControlEvent - Canceled");
                return;
            }
            // The Any check keeps an empty device set from starting a job.
            if (devices.Any())
            {
               await FactoryResetAsync(devices.Select(deviceViewModel => deviceViewModel.Device));
            }
        }

        private bool ShowFactoryResetWarning()
        {
            var result = ViewService.ShowMessageBox(
                 Owner,
                 Regex.Unescape(Resources.CameraManagement_FactoryResetCamera_Warning),
                 Resources.Device_Factory_Reset_Title,
                 MessageBoxButton.YesNo,
                 MessageBoxImage.Exclamation);
            return result == MessageBoxResult.Yes;
        }

        private Task FactoryResetAsync(IEnumerable<ManageableDeviceDto> devices)
        {
            Log.Info("Factory reset {0} devices", devices.Count());

            // The async lambda fills the progress view's title and message and registers a failure
            // message for any Exception, then awaits the job start for the devices' ids.
            return progressService.ShowProgressAsync(Owner, async (model, ct) =>
            {
                model.Title = Resources.Device_Factory_Reset_Title;
                model.Message = Resources.Device_Factory_Reset_Progress;
                model.AddErrorMessage<Exception>(Resources.Device_Factory_Reset_Failed);

                await factoryResetFacade.StartFactoryResetJobAsync(ToIdDtos(devices));
            });
        }
    }
}
