/*
 * Starts an IP assignment for the selected devices from the device list. Execute rejects empty
 * selections and selections that span several servers. It then lets the invalid-device dialog and
 * the maintenance warning stop the command. AssignIPAsync fetches the current IP settings from the
 * server behind a progress dialog, shows either the simple single-device dialog or the advanced
 * dialog, and sends the confirmed settings back as an assign-IP job. The simple dialog can hand
 * over to the advanced one, which fetches the settings again.
 */
using Telvonex.Core.Threading.CrashOnFaulted;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Management.AssignIP.Data;
using Client.Management.AssignIP.UI;
using Client.Management.Common.Devices;
using Client.Management.Common.InvalidDevices;
using Client.Management.Settings;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.AssignIp;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.DeviceManagement.List.DeviceList.Commands
{
    /// <inheritdoc />
    internal class AssignIPCommand : DeviceSelectionWithoutErrorsCommandBase
    {
        private readonly IManagementUserSettings managementUserSettings;
        private readonly IDeviceFilterService filterService;
        private readonly IInvalidDeviceService invalidDeviceService;
        private readonly IAssignIPAddressFacade assignIPAddressFacade;
        private readonly IProgressService progressService;

        public AssignIPCommand(
            IManagementUserSettings managementUserSettings,
            IViewService viewService,
            Application.Settings.IGeneralUserSettings generalUserSettings,
            IDeviceFilterService filterService,
            IInvalidDeviceService invalidDeviceService,
            IAssignIPAddressFacade assignIPAddressFacade,
            IProgressService progressService,
            DeviceSelectionCommandParameters deviceSelectionParameters)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            // Only filterService is checked here; viewService and the selection parameters are
            // checked by the base constructor, and the other services are stored as given.
            Parameter.RequiresNotNull(filterService, nameof(filterService));

            this.managementUserSettings = managementUserSettings;
            this.filterService = filterService;
            this.invalidDeviceService = invalidDeviceService;
            this.assignIPAddressFacade = assignIPAddressFacade;
            this.progressService = progressService;
        }

        /// <inheritdoc />
        public override void Execute(object parameter)
        {
            // Guards IsDevicesFromSameServer below, which calls First and would throw on an empty
            // selection.
            if (!SelectedDevices.Any())
            {
                Log.Warn("Selected Devices is empty");
                return;
            }

            if (!IsDevicesFromSameServer(SelectedDevices))
            {
                return;
            }

            // Devices outside the connectable set become the invalid list, for example 5 selected
            // with 2 unreachable gives 3 connectable and 2 invalid.
            var connectableDevices = filterService.GetConnectableVapixOrVapixWopOrOnvifDevices(SelectedDevices);
            var invalidDevices = SelectedDevices.Except(connectableDevices);
            // When no device is connectable the dialog is shown as not cancelable, so the user can
            // only acknowledge it.
            if (!invalidDeviceService.ShowInvalidDevices(Owner, invalidDevices, isCancelable: connectableDevices.Any()))
            {
                return;
            }

            // The single-device wording is chosen only when exactly one connectable device
            // remains.
            if (!ShowMaintenanceWarning(connectableDevices.Count == 1))
            {
                return;
            }

            if (connectableDevices.Any())
            {
                // Execute does not await this task, so the dialogs and server calls continue after
                // Execute has returned.
                AssignIPAsync(connectableDevices.Select(deviceViewModel => deviceViewModel.Device)).CrashOnFaulted();
            }
        }

        private async Task AssignIPAsync(IEnumerable<ManageableDeviceDto> devices)
        {
            Log.Info("ControlEvent - Assign IP on {0} devices", devices.Count());

            // Materialises the sequence once so the later First, Length and repeated enumerations
            // in the dialogs work on the same array.
            var dtos = devices as ManageableDeviceDto[] ?? devices.ToArray();
            // All devices share one server, checked in Execute, so the first device's server id
            // stands for all of them.
            var serverId = (ServerId)dtos.First().ServerId;
            if (dtos.Length == 1 && managementUserSettings.UseSimpleIPDialog)
            {
                // A true result means the user asked for the advanced dialog from the simple one,
                // whether or not settings were applied first.
                if (await OpenSimpleAssignIPDialogAsync(serverId, dtos)) // Opens simple assign IP dialog and open advanced assign ip dialog if btn is clicked to open it.
                {
                    await OpenAdvancedAssignIPDialogAsync(serverId, dtos);
                }
            }
            else
            {
                // Several devices, for example 3, or the simple dialog turned off in user
                // settings, go straight to the advanced dialog.
                await OpenAdvancedAssignIPDialogAsync(serverId, dtos);
            }
        }

        private bool IsDevicesFromSameServer(IEnumerable<DeviceViewModel> devices)
        {
            // Compares every device against the first one's server id; a single device always
            // passes.
            var serverId = devices.First().ServerId;
            if (devices.Any(device => device.ServerId != serverId))
            {
                ViewService.ShowMessageBoxWithTelemetry(
                    Owner,
                    Resources.CameraManagement_AssignIPWarnDevicesFromMultipleServers,
                    Resources.CameraManagement_AssignIP_Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning,
                    UserInteractionTelemetryResources.AssignIpToDevicesFromMultipleServers);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false when the settings could not be fetched, so the caller then skips the
        /// advanced dialog.
        /// </summary>
        private async Task<bool> OpenSimpleAssignIPDialogAsync(ServerId serverId, IEnumerable<ManageableDeviceDto> devices)
        {
            var ipSettings = await GetAssignIPSettingsAsync(serverId, devices);
            if (ipSettings == null)
            {
                return false;
            }

            // Only one device reaches this method, so the first setting and the first device
            // describe the same device.
            var setting = ipSettings.First();
            var device = devices.First();
            // Id, server and network settings come from the fetched server data, while MAC,
            // connection and model come from the list DTO; the name shown here is the setting's
            // address.
            var simpleAssignIPDevice = new DeviceModel(setting.Id, null, (ServerId)setting.ServerId)
            {
                Names = new List<string> { setting.Address },
                ProductType = setting.ProductType,
                NetworkSettings = DtoDOConverter.ConvertToNetworkSettings(setting.NetworkSettings),
                MacAddress = device.MacAddress,
                DeviceConnection = device.DeviceConnection,
                Model = device.Model
            };

            var dialog = new SimpleAssignIPDialog(serverId)
            {
                Device = simpleAssignIPDevice,
                PerformDhcpWarningCheck = true,
            };

            // ShowNonMvvmDialog returns a nullable bool, so only an explicit true applies the
            // settings; false or null skips the job.
            if (ViewService.ShowNonMvvmDialog(Owner, dialog) == true)
            {
                await SetIPSettingsAsync(serverId, new List<SetIPSettings> { dialog.ResultSettings });
            }

            return dialog.OpenAdvanced;
        }

        private async Task OpenAdvancedAssignIPDialogAsync(ServerId serverId, IEnumerable<ManageableDeviceDto> devices)
        {
            // Settings are fetched again here, so opening the advanced dialog from the simple one
            // reflects any changes just applied.
            var assignIPSettings = await GetAssignIPSettingsAsync(serverId, devices);
            if (assignIPSettings == null)
            {
                return;
            }

            // Build list of view models.
            var deviceModels = assignIPSettings
                .Select(setting => new
                {
                    setting,
                    device = devices.First(device => device.Id == setting.Id)
                })
                .Select(a => new DeviceModel(a.setting.Id, null, (ServerId)a.setting.ServerId)
                {
                    Names = a.device.CameraNames,
                    ProductType = a.setting.ProductType,
                    NetworkSettings = DtoDOConverter.ConvertToNetworkSettings(a.setting.NetworkSettings),
                    MacAddress = a.device.MacAddress,
                    DeviceConnection = a.device.DeviceConnection,
                    Model = a.device.Model
                });

            var dialog = new AssignIPDialog(serverId)
            {
                Devices = new ObservableCollection<DeviceModel>(deviceModels)
            };

            if (ViewService.ShowNonMvvmDialog(Owner, dialog) == true)
            {
                await SetIPSettingsAsync(serverId, dialog.ResultSettings);
            }
        }

        private Task SetIPSettingsAsync(ServerId serverId, IList<SetIPSettings> devices)
        {
            // The progress dialog wraps the server call, and any Exception it throws is reported
            // with the assign-IP start-failure message.
            return this.progressService.ShowProgressWithTelemetryAsync(
                this.Owner,
                (model, ct) =>
                {
                    model.Title = Resources.CameraManagement_AssignIP;
                    model.Message = Resources.CameraManagement_StartAssignIP;
                    model.AddErrorMessage<Exception>(Resources.CameraManagement_AssignIP_FailedStart);
                    // Converts the dialog's result settings to DTOs and passes the progress
                    // dialog's cancellation token to the job start.
                    return this.assignIPAddressFacade.StartAssignIPJobAsync((ServerIdDto)serverId, Client.Common.Cameras.Data.DtoDOConverter.ConvertToDeviceIPSettingsDtoList(devices), ct);
                }, UserInteractionTelemetryResources.StartingAssignIpTask);
        }

        private Task<IReadOnlyList<AssignIPSettingsDto>> GetAssignIPSettingsAsync(ServerId serverId, IEnumerable<ManageableDeviceDto> devices)
        {
            // Callers treat a null result from this call as a reason to stop without showing a
            // dialog.
            return this.progressService.ShowProgressWithTelemetryAsync<IReadOnlyList<AssignIPSettingsDto>>(
                this.Owner,
                async (model, ct) =>
                {
                    model.Title = Resources.CameraManagement_AssignIP_Title;
                    model.Message = Resources.CameraManagement_AssignIP_RetrievingIPSettingsFromServer;
                    model.AddErrorMessage<Exception>(Resources.CameraManagement_AssingIP_FailedToGetIPSettings);
                    // Every device must have an Id value; each request id pairs the shared server
                    // id with that device id, and the result is copied to a list.
                    return (await this.assignIPAddressFacade.GetAssignIPSettingsAsync(devices.Select(d => new IdDto((Guid)serverId, d.Id!.Value)).ToList(), ct)).ToList();
                }, UserInteractionTelemetryResources.RetrieveIpSettingsFromDevice);
        }
    }
}
