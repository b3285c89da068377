/*
 * Lets a user change the login credentials of devices that share one network status. ExecuteAsync
 * takes the cached devices with that status and normal maintenance status and loads their
 * configurable records from the device facade. It then picks the record matching the clicked view
 * model and fills in that device's current username. ShowAndUpdateDevicesAsync shows the
 * credentials dialog and, if it is accepted, writes the entered username and password to the
 * chosen device or to every loaded device. UpdateDevicesAsync sends those devices as edit
 * requests, and the edit results are converted to operation results and passed to
 * ShowInvalidIfNeeded.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.Devices.Obsolete;

namespace Client.Configuration.Devices.AddEditDevices.Commands;
public abstract class UpdateCredentialsCommandBase : CommandBase
{
    private readonly IDeviceCache deviceCache;
    private readonly IDeviceFacade deviceFacade;
    private readonly IProgressService progressService;

    /// <summary>
    /// Resolves every dependency from ServiceLocator; the other constructor lets callers pass them
    /// directly.
    /// </summary>
    protected UpdateCredentialsCommandBase(ViewModelBase owner)
        : this(owner, ServiceLocator.Get<IViewService>(),
            ServiceLocator.Get<IDeviceCache>(),
            ServiceLocator.Get<IDeviceFacade>(),
            ServiceLocator.Get<IProgressService>()) { }

    protected UpdateCredentialsCommandBase(
        ViewModelBase owner,
        IViewService viewService,
        IDeviceCache deviceCache,
        IDeviceFacade deviceFacade,
        IProgressService progressService)
        : base(viewService, owner)
    {
        this.deviceCache = deviceCache;
        this.deviceFacade = deviceFacade;
        this.progressService = progressService;
    }

    protected async Task ExecuteAsync(DeviceViewModel? deviceViewModel, NetworkStatus networkStatus)
    {
        Log.Info($"ControlEvent - Edit devices credentials for {networkStatus}");
        // Devices whose maintenance status is not Normal are left out, so they are neither loaded
        // nor offered for a bulk change.
        IList<IdDto> deviceIds = deviceCache
            .Devices.Where(device => device.NetworkStatus == networkStatus && device.MaintenanceStatus == MaintenanceStatus.Normal)
            .Select(device => device.DeviceId)
            .ToList();

        // The load runs with a progress model whose RethrowExceptions is set, so a failure raised
        // there is not swallowed by the progress display.
        IReadOnlyList<ConfigurableDeviceDto> devicesDtos = await GetDevicesAsync(deviceIds);
        IList<ConfigurableDeviceDto> devices = devicesDtos.ToList();

        // With no matching devices the command ends quietly and shows no dialog.
        if (!devices.Any())
        {
            return;
        }

        // A device is matched on both Id and ServerId. deviceViewModel is dereferenced here, so
        // this line is reached only when at least one device was loaded.
        ConfigurableDeviceDto? selectedDevice = devices
            .FirstOrDefault(device => device.Id == deviceViewModel!.DeviceId.Id && device.ServerId == deviceViewModel.DeviceId.ServerId);

        // If the clicked device was not among the loaded ones, for example because its status
        // differs, nothing more happens.
        if (selectedDevice == null)
        {
            return;
        }

        await progressService.ShowProgressAsync(
            Owner,
            async (model, ct) =>
            {
                // Only the selected device's username is fetched. If its Id is null,
                // GetValueOrDefault sends 0 instead.
                IReadOnlyList<DeviceUsernameDto>? devices = await deviceFacade.GetDeviceUsernamesAsync(
                    new IdDto[] { new(selectedDevice.ServerId, selectedDevice.Id.GetValueOrDefault()) },
                    ct);
                DeviceUsernameDto? deviceUsername = devices?.FirstOrDefault();

                if (deviceUsername == null)
                {
                    Log.Warn($"Could not find device username for device {selectedDevice.Id}");
                }

                // A missing username becomes an empty string, so the dialog opens with a blank
                // user name rather than null.
                selectedDevice.DeviceCredentialsDto.Username = deviceUsername?.Username ?? string.Empty;
            });
        await ShowAndUpdateDevicesAsync(devices, selectedDevice, networkStatus);
    }

    protected async Task ShowAndUpdateDevicesAsync(IList<ConfigurableDeviceDto> devices, ConfigurableDeviceDto selectedDevice, NetworkStatus status)
    {
        // True only for the HTTPS protocol combined with Digest authentication; for example, HTTPS
        // with any other authentication gives false.
        bool isDefaultCamera =
            selectedDevice.DeviceConnection.Protocol == DeviceProtocol.Https
            && selectedDevice.DeviceConnection.Authentication == DeviceAuthentication.Digest;
        // The third argument tells the dialog whether more than one device was loaded. The
        // username fetched earlier is used to prefill the dialog.
        DeviceCredentialsDialogViewModel dialogViewModel = new DeviceCredentialsDialogViewModel(status, isDefaultCamera, devices.Count > 1)
        {
            UserName = selectedDevice.DeviceCredentialsDto.Username,
        };

        // GetValueOrDefault treats a null dialog result the same as false, so both count as cancel
        // and nothing is saved.
        if (!ViewService.ShowDialog<DeviceCredentialsDialog>(Owner, dialogViewModel).GetValueOrDefault())
        {
            return;
        }

        if (dialogViewModel.UseOnAllDevices)
        {
            // Each loaded device gets the same username and password. IsCredentialsChanged is set
            // so that its edit request reports the change.
            foreach (ConfigurableDeviceDto device in devices)
            {
                device.DeviceCredentialsDto.Username = dialogViewModel.UserName;
                device.DeviceCredentialsDto.Password = dialogViewModel.Password;
                device.IsCredentialsChanged = true;
            }

            await UpdateDevicesAsync(devices);
        }
        else
        {
            // Only the selected device is changed and sent, even when several devices were loaded.
            selectedDevice.DeviceCredentialsDto.Username = dialogViewModel.UserName;
            selectedDevice.DeviceCredentialsDto.Password = dialogViewModel.Password;
            selectedDevice.IsCredentialsChanged = true;

            await UpdateDevicesAsync([selectedDevice]);
        }
    }

    /// <summary>
    /// Wraps the facade's device query in a progress display with a title, a message, an error
    /// message for any exception and a telemetry entry.
    /// </summary>
    protected Task<IReadOnlyList<ConfigurableDeviceDto>> GetDevicesAsync(IEnumerable<IdDto> deviceIds) =>
        progressService
            .ShowProgressWithTelemetryAsync<IEnumerable<ConfigurableDeviceDto>>(
                Owner,
                (model, ct) =>
                {
                    model.Title = Resources.Devices_Get_Title;
                    model.Message = Resources.Devices_Get;
                    model.AddErrorMessage<Exception>(Resources.Devices_Get_Failed);
                    model.RethrowExceptions = true;

                    return deviceFacade.GetDevicesAsync(deviceIds.ToList(), ct);
                },
                UserInteractionTelemetryResources.RetrievingDevices)
            .WhereCompleted();

    protected async Task UpdateDevicesAsync(IEnumerable<ConfigurableDeviceDto> devices)
    {
        // Sends all requests in one facade call under a progress display, with the same error and
        // rethrow settings as the load.
        IReadOnlyList<EditDeviceResultDto> editResult = await progressService
            .ShowProgressWithTelemetryAsync<IEnumerable<EditDeviceResultDto>>(
                Owner,
                (model, ct) =>
                {
                    model.Title = Resources.Devices_Update_Title;
                    model.Message = Resources.Devices_Update;
                    model.AddErrorMessage<Exception>(Resources.Devices_Update_Failed);
                    model.RethrowExceptions = true;

                    IEnumerable<EditDeviceRequestDto> editDeviceRequestDtos = ToEditDeviceRequestDtos(devices);

                    return deviceFacade.EditDevicesAsync(editDeviceRequestDtos.ToList(), ct);
                },
                UserInteractionTelemetryResources.UpdatingDevices)
            .WhereCompleted();

        // Each edit result is mapped to an operation result before being passed to
        // ShowInvalidIfNeeded.
        IEnumerable<DeviceOperationResultDto> operationResultDtos = ToDeviceOperationResultDtos(editResult);
        ShowInvalidIfNeeded(operationResultDtos);
    }

    [SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "EditDeviceRequestDto can be disposed by consumer of the object.")]
    protected static IEnumerable<EditDeviceRequestDto> ToEditDeviceRequestDtos(IEnumerable<ConfigurableDeviceDto> devices) =>
        devices.Convert(device =>
            new EditDeviceRequestDto(
                device.ServerId,
                new EntityDto(device.Id!.Value, device.Version!.Value),
                device.DeviceConnection,
                device.DeviceCredentialsDto,
                device.IsCredentialsChanged));

    [SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "EditDeviceRequestDto can be disposed by consumer of the object.")]
    [SuppressMessage(
        "Microsoft.Performance",
        "CA1818:DoNotConcatenateStringsInsideLoops",
        Justification = "string is immutable and string concatenation not used.")]
    protected static IEnumerable<DeviceOperationResultDto> ToDeviceOperationResultDtos(IEnumerable<EditDeviceResultDto> editResults)
    {
        // Each rebuilt device carries empty credentials, Unknown network status and Normal
        // maintenance status. Only the server, connection, entity id and version, model,
        // manufacturer, API mode and MAC address come from the edit result. The boolean is true
        // exactly when the result is Invalid.
        IEnumerable<DeviceOperationResultDto> result =
            editResults.Convert(result =>
                        new DeviceOperationResultDto(
                        result.ServerId,
                        new ConfigurableDeviceDto(
                            result.ServerId,
                            result.DeviceConnection,
                            new DeviceCredentialsDto(string.Empty, string.Empty),
                            result.Entity.Id,
                            result.Entity.Version,
                            result.Model,
                            result.Manufacturer,
                            result.ApiMode,
                            result.MacAddress,
                            false,
                            false,
                            NetworkStatus.Unknown,
                            MaintenanceStatus.Normal),
                        result.Result == DeviceOperationResult.Invalid,
                        result.Result));

        return result;
    }
}
