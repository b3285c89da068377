/*
 * Runs the assign-IP action for the devices selected in the device list. It first refuses a
 * selection that spans several servers. It then splits off devices that are not connectable, lets
 * the user accept the invalid-device notice and a maintenance warning, and opens a dialog. A
 * single device with the simple-dialog user setting gets the simple dialog first, which can hand
 * over to the advanced dialog; any other selection opens the advanced dialog directly. Each dialog
 * first reads the current IP settings from the server under a progress view, and on OK the chosen
 * settings go back to the server as an assign-IP job, again under a progress view.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Common;
using Client.Common.Cameras.Data;
using Client.Management.AssignIP.Data;
using Client.Management.AssignIP.UI;
using Client.Management.Common.Devices;
using Client.Management.Common.InvalidDevices;
using Client.Management.Settings;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.AssignIp;
using WindowsClientApi.DeviceHandling.Devices;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands
{
    internal class AssignIPCommand : DeviceSelectionWithoutErrorsCommandBase
    {
        private readonly IManagementUserSettings managementUserSettings;
        private readonly IDeviceFilterService filterService;
        private readonly IInvalidDeviceService invalidDeviceService;
        private readonly IAssignIPAddressFacade assignIPAddressFacade;
        private readonly IProgressService progressService;

        public AssignIPCommand(IManagementUserSettings managementUserSettings, IViewService viewService, IGeneralUserSettings generalUserSettings, IDeviceFilterService filterService, IInvalidDeviceService invalidDeviceService, IAssignIPAddressFacade assignIPAddressFacade, IProgressService progressService, DeviceSelectionCommandParameters deviceSelectionParameters)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            Parameter.RequiresNotNull(filterService, nameof(filterService));

            this.managementUserSettings = managementUserSettings;
            this.filterService = filterService;
            this.invalidDeviceService = invalidDeviceService;
            this.assignIPAddressFacade = assignIPAddressFacade;
            this.progressService = progressService;
        }

        public override void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);

            // Check if the list of devices consist of devices from different servers
            if (!IsDevicesFromSameServer(SelectedDevices))
            {
                // The check has already shown its warning, so returning silently is enough here.
                return;
            }

            // devices keeps only the connectable selected devices, and Except yields the rest;
            // selecting A, B and C where only A and C qualify leaves B as invalid.
            var devices = filterService.GetConnectableVapixDevices(SelectedDevices);
            var invalidDevices = SelectedDevices.Except(devices);

            // The flag tells the service whether any device is left to work on; a false answer
            // stops the command.
            if (!invalidDeviceService.ShowInvalidDevices(Owner, invalidDevices, devices.Any()))
            {
                return;
            }

            // The maintenance warning receives true only when exactly one device remains; any
            // answer other than acceptance cancels the command.
            if (!ShowMaintenanceWarning(devices.Count == 1))
            {
                return;
            }

            // If every selected device was invalid, no dialog opens, which also keeps
            // AssignIPAsync from calling First on an empty sequence.
            if (devices.Any())
            {
                // Execute returns as soon as the dialog flow starts; the task goes to
                // FailOnFaulted instead of being awaited.
                AssignIPAsync(devices.Select(deviceViewModel => deviceViewModel.Device)).FailOnFaulted();
            }
        }

        private async Task AssignIPAsync(IEnumerable<ManageableDeviceDto> devices)
        {
            Log.Info("ControlEvent - Assign IP on {0} devices", devices.Count());
            // The earlier check puts all devices on one server, so the first device's server id
            // stands for the whole set.
            var serverId = devices.First().ServerId;

            // Example: one device with UseSimpleIPDialog on opens the simple dialog; two devices,
            // or the setting off, go straight to the advanced dialog.
            if (devices.Count() == 1 && managementUserSettings.UseSimpleIPDialog)
            {
                // A true result means the user asked for the advanced dialog, which fetches the
                // settings again and opens for the same device.
                if (await OpenSimpleAssignIPDialogAsync(serverId, devices))
                {
                    await OpenAdvancedAssignIPDialogAsync(serverId, devices);
                }

                return;
            }

            await OpenAdvancedAssignIPDialogAsync(serverId, devices);
        }

        private bool IsDevicesFromSameServer(IEnumerable<DeviceViewModel> devices)
        {
            // The first device's server is the reference and any device on another server triggers
            // the warning; the selection must not be empty, since First throws on an empty
            // sequence.
            var serverId = devices.First().ServerId;
            if (devices.Any(device => device.ServerId != serverId))
            {
                this.ViewService.ShowMessageBox(
                    this.Owner,
                    Resources.CameraManagement_AssignIPWarnDevicesFromMultipleServers,
                    Resources.CameraManagement_AssignIP_Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
                return false;
            }

            return true;
        }

        private async Task<bool> OpenSimpleAssignIPDialogAsync(ServerId serverId, IEnumerable<ManageableDeviceDto> devices)
        {
            var settings = await GetAssignIPSettingsAsync(serverId, devices);
            // A null result ends the flow and returns false, so the advanced dialog does not open
            // either.
            if (settings == null)
            {
                return false;
            }

            // Only one device reaches this dialog, so the first setting describes it; its network
            // address serves as the display name.
            var setting = settings.First();
            var model = new DeviceModel(setting.Id, null, setting.ServerId)
            {
                Names = new[] { setting.Address },
                ProductType = setting.ProductType,
                NetworkSettings = AssignIP.Data.DtoDOConverter.ConvertToNetworkSettings(setting.NetworkSettings)
            };

            var dialog = new SimpleAssignIPDialog(serverId)
            {
                Device = model,
                PerformDhcpWarningCheck = true
            };

            var result = ViewService.ShowNonMvvmDialog(this.Owner, dialog);
            // Settings are applied only on a true result; a false or null result leaves the device
            // unchanged.
            if (result == true)
            {
                await SetIPSettingsAsync(serverId, new List<SetIPSettings> { dialog.ResultSettings });
            }

            // OpenAdvanced is returned whether or not settings were applied, so the advanced
            // dialog can follow an applied simple change.
            return dialog.OpenAdvanced;
        }

        private async Task OpenAdvancedAssignIPDialogAsync(ServerId serverId, IEnumerable<ManageableDeviceDto> devices)
        {
            var settings = await GetAssignIPSettingsAsync(serverId, devices);
            if (settings == null)
            {
                return;
            }

            // Each returned setting is paired with the device of the same Id so that the model can
            // carry that device's display name and MAC address; First throws if a setting names a
            // device that is not in the list.
            var models = settings
                .Select(setting => new
                {
                    setting,
                    device = devices
                        .First(device => device.Id == setting.Id)
                })
                .Select(a => new DeviceModel(a.setting.Id, null, a.setting.ServerId)
                {
                    Names = new[] { DeviceName.Get(a.device) },
                    ProductType = a.setting.ProductType,
                    NetworkSettings = AssignIP.Data.DtoDOConverter.ConvertToNetworkSettings(a.setting.NetworkSettings),
                    MacAddress = a.device.MacAddress,
                });

            var dialog = new AssignIPDialog(serverId)
            {
                Devices = new System.Collections.ObjectModel.ObservableCollection<DeviceModel>(models),
            };

            var result = ViewService.ShowNonMvvmDialog(this.Owner, dialog);
            if (result == true)
            {
                // All devices' chosen settings from the dialog go to the server together in one
                // job.
                await SetIPSettingsAsync(serverId, dialog.ResultSettings);
            }
        }

        private Task SetIPSettingsAsync(ServerId serverId, IList<SetIPSettings> devices)
        {
            // The lambda sets the progress view's title and message and registers a failure
            // message for any Exception; it then returns the facade's job-start task with the
            // progress view's cancellation token.
            return progressService.ShowProgressAsync(Owner, (IProgressViewModel model, CancellationToken ct) =>
            {
                model.Title = Resources.CameraManagement_AssignIP;
                model.Message = Resources.CameraManagement_StartAssignIP;
                model.AddErrorMessage<Exception>(Resources.CameraManagement_AssignIP_FailedStart);

                return assignIPAddressFacade.StartAssignIPJobAsync(serverId, Client.Common.Cameras.Data.DtoDOConverter.ConvertToDeviceIPSettingsDtoList(devices), ct);
            });
        }

        private Task<IEnumerable<AssignIPSettingsDto>> GetAssignIPSettingsAsync(ServerId serverId, IEnumerable<ManageableDeviceDto> devices)
        {
            return progressService.ShowProgressAsync(
                Owner,
                (model, ct) =>
                {
                    model.Title = Resources.CameraManagement_AssignIP_Title;
                    model.Message = Resources.CameraManagement_AssignIP_RetrievingIPSettingsFromServer;
                    model.AddErrorMessage<Exception>(Resources.CameraManagement_AssingIP_FailedToGetIPSettings);

                    // Ids pair the shared serverId with each device's Id.Value, and ToList
                    // materialises them before the facade call.
                    return assignIPAddressFacade.GetAssignIPSettingsAsync(devices.Select(d => new IdDto(serverId, d.Id.Value)).ToList(), ct);
                });
        }
    }
}
