/*
 * Runs a factory reset on the selected devices after two confirmations. ExecuteAsync uses the
 * filter service to split the selection into connectable devices that support the reset and all
 * the rest. It lists the rest through the invalid-device service, then asks a yes/no warning
 * question. Only when both dialogs are accepted and at least one device qualifies does it start
 * one reset job through the facade inside a progress dialog. Either refusal logs a cancel and
 * stops before any device is touched.
 */
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Application.Settings;
using Client.Common.Telemetering;
using Client.Management.Common.InvalidDevices;
using Client.Properties;
using System.Text.RegularExpressions;
using System.Windows;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.FactoryReset;

namespace Client.Management.DeviceManagement.List.DeviceList.Commands
{
    internal class FactoryResetCommand : DeviceSelectionWithoutErrorsCommandBase
    {
        private readonly IDeviceFilterService filterService;
        private readonly IInvalidDeviceService invalidDeviceService;
        private readonly IProgressService progressService;
        private readonly IFactoryResetFacade factoryResetFacade;

        public FactoryResetCommand(
            IViewService viewService,
            IGeneralUserSettings generalUserSettings,
            IDeviceFilterService filterService,
            DeviceSelectionCommandParameters deviceSelectionParameters,
            IInvalidDeviceService invalidDeviceService,
            IProgressService progressService,
            IFactoryResetFacade factoryResetFacade) : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            Parameter.RequiresNotNull(filterService, nameof(filterService));

            this.filterService = filterService;
            this.invalidDeviceService = invalidDeviceService;
            this.progressService = progressService;
            this.factoryResetFacade = factoryResetFacade;
        }

        public override void Execute(object parameter)
        {
            // Execute must return void, so the async flow is not awaited here and its task is
            // handed to CrashOnFaulted to deal with a fault.
            ExecuteAsync().CrashOnFaulted();
        }

        private async Task ExecuteAsync()
        {
            Log.Info("ControlEvent - Factory Reset");

            var selectedValidDevices = filterService.GetConnectableVapixOrVapixWopDevices(SelectedDevices, invalidDeviceService.SupportsFactoryReset);
            // Except is lazy and compares by the view models' equality, so this holds each
            // selected device the filter left out; for example, five selected with three valid
            // gives two here.
            var invalidDevices = SelectedDevices.Except(selectedValidDevices);

            // The third argument says whether any device can still be reset, and a false result
            // means the user backed out.
            if (!invalidDeviceService.ShowInvalidDevices(Owner, invalidDevices.Select(ToInvalidDeviceViewModel), selectedValidDevices.Any()))
            {
                Log.Info("ControlEvent - Canceled");
                return;
            }

            // The warning comes after the invalid-device list, so the user confirms knowing which
            // devices will be skipped. It is shown even when no device qualifies, and the Any
            // check below then does nothing.
            if (!ShowFactoryResetWarning())
            {
                Log.Info("ControlEvent - Canceled");
                return;
            }

            if (selectedValidDevices.Any())
            {
                await FactoryResetAsync(selectedValidDevices.Select(deviceViewModel => deviceViewModel.Device));
            }
        }

        private InvalidDeviceViewModel ToInvalidDeviceViewModel(DeviceViewModel device)
        {
            // A device that supports the reset was excluded for another reason, so its current
            // status is shown as the error. Otherwise the generic unsupported-operation text is
            // used.
            var errorMessage = invalidDeviceService.SupportsFactoryReset(device)
                ? device.Status
                : Resources.CameraManagement_UnsupportedOperation;

            return new InvalidDeviceViewModel(device.DisplayAddress, device.MacAddress, errorMessage);
        }

        private bool ShowFactoryResetWarning()
        {
            // Any escape sequences in the resource text, such as \n, are turned into real
            // characters by Regex.Unescape before display.
            var unescapedResource = Regex.Unescape(Resources.CameraManagement_FactoryResetCamera_Warning);
            var dialogResult = ViewService.ShowMessageBoxWithTelemetry(Owner, unescapedResource,
                Resources.Device_Factory_Reset_Title, MessageBoxButton.YesNo, MessageBoxImage.Warning, UserInteractionTelemetryResources.RestoreToFactorySettings);

            // Any answer other than Yes counts as a refusal.
            return dialogResult == MessageBoxResult.Yes;
        }

        private Task FactoryResetAsync(IEnumerable<WindowsClientApi.DeviceHandling.Devices.ManageableDeviceDto> devices)
        {
            Log.Info("Factory reset {0} devices", devices.Count());
            // The lambda runs under the progress dialog. The model settings give the dialog its
            // title and message, and attach the failure text for an Exception raised while the job
            // starts.
            return progressService.ShowProgressWithTelemetryAsync(Owner, async (model, ct) =>
            {
                model.Title = Resources.Device_Factory_Reset_Title;
                model.Message = Resources.Device_Factory_Reset_Progress;
                model.AddErrorMessage<Exception>(Resources.Device_Factory_Reset_Failed);

                // All qualifying devices go to the facade in one call, as id DTOs built by the
                // base class's ToIdDtos.
                await factoryResetFacade.StartFactoryResetJobAsync(ToIdDtos(devices));
            }, UserInteractionTelemetryResources.RestoringToFactorySettings);
        }
    }
}
