/*
 * Base for commands that load configurable devices from the server and write changed ones back,
 * with each step shown behind a progress dialog for the owning view model. Subclasses call
 * GetDevicesAsync first, change the returned DTOs, then pass them to UpdateDevicesAsync. That
 * method converts them to edit requests, sends them through the device facade and hands the
 * converted results to ShowInvalidIfNeeded. The two static converters are internal so
 * EditDeviceCommand can reuse them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.Devices.Obsolete;
using IDeviceFacade = WindowsClientApi.DeviceHandling.Devices.IDeviceFacade;

namespace Client.Configuration.Devices.AddEditDevices.Commands
{
    /// <summary>
    /// Abstract command manipulating configurable device information
    /// </summary>
    public abstract class UpdateConfigurableDevicesCommand : CommandBase
    {
        private readonly IDeviceFacade deviceFacade;
        private readonly IProgressService progressService;

        /// <summary>
        /// Creates the command.
        /// </summary>
        protected UpdateConfigurableDevicesCommand(
            IViewService viewService,
            IDeviceFacade deviceFacade,
            ViewModelBase owner,
            IProgressService progressService)
            : base(viewService, owner)
        {
            this.deviceFacade = deviceFacade;
            this.progressService = progressService;
        }

        /// <summary>
        /// Retrieve devices to be updated from server
        /// </summary>
        protected Task<IReadOnlyList<ConfigurableDeviceDto>> GetDevicesAsync(IEnumerable<IdDto> deviceIds)
        {
            // Returns the progress task directly without awaiting it. The device ids are passed
            // along with the dialog's cancellation token, and Devices_Get_Failed is registered as
            // the error text for any Exception.
            return
                this.progressService.ShowProgressAsync(
                    this.Owner,
                    (model, ct) =>
                    {
                        model.Title = Resources.Devices_Get_Title;
                        model.Message = Resources.Devices_Get;
                        model.AddErrorMessage<System.Exception>(Resources.Devices_Get_Failed);
                        model.RethrowExceptions = true;

                        return this.deviceFacade.GetDevicesAsync(deviceIds, ct);
                    })
                    .WhereCompleted();
        }

        /// <summary>
        /// Update devices on server, and deals with the result.
        /// </summary>
        protected async Task UpdateDevicesAsync(IEnumerable<ConfigurableDeviceDto> devices)
        {
            var editResults = await this.progressService.ShowProgressAsync(
                this.Owner,
                (model, ct) =>
                {
                    model.Title = Resources.Devices_Update_Title;
                    model.Message = Resources.Devices_Update;
                    model.AddErrorMessage<System.Exception>(Resources.Devices_Update_Failed);
                    model.RethrowExceptions = true;

                    IEnumerable<EditDeviceRequestDto> requests = ToEditDeviceRequestDtos(devices);
                    return this.deviceFacade.EditDevicesAsync(requests, ct);
                }).WhereCompleted();

            var allResults = ToDeviceOperationResultDtos(editResults);
            // Unlike EditDeviceCommand, no events are raised here; the full result set, successes
            // and failures together, goes to ShowInvalidIfNeeded.
            this.ShowInvalidIfNeeded(allResults);
        }

        internal static IEnumerable<EditDeviceRequestDto> ToEditDeviceRequestDtos(IEnumerable<ConfigurableDeviceDto> devices)
        {
            // Id and Version are cast from their nullable form, so each device passed in must have
            // both set. They become the request's entity, while the address, port, credentials and
            // interface id become its contact info.
            return devices.Convert(device =>
                new EditDeviceRequestDto(
                    device.ServerId,
                    new EntityDto((int)device.Id, (int)device.Version),
                    new ContactInfoDto(device.Address, device.Port, device.UserName, device.Password, device.InterfaceId)));
        }

        internal static IEnumerable<DeviceOperationResultDto> ToDeviceOperationResultDtos(IEnumerable<EditDeviceResultDto> editResults)
        {
            // Each result becomes a device result holding a ConfigurableDeviceDto rebuilt from the
            // result's entity, contact info and device details. Its success flag is set only for
            // DeviceOperationResult.Succeeded, and the raw result is kept alongside it.
            return editResults.Convert(result =>
                new DeviceOperationResultDto(
                    result.ServerId,
                    new ConfigurableDeviceDto(
                        result.ServerId,
                        result.Entity.Id,
                        result.Entity.Version,
                        result.ContactInfoDto.Address,
                        result.ContactInfoDto.Port,
                        result.ContactInfoDto.InterfaceId,
                        result.Model,
                        result.Manufacturer,
                        result.ApiMode,
                        result.MacAddress,
                        result.ContactInfoDto.UserName,
                        result.ContactInfoDto.Password),
                    result.Result == DeviceOperationResult.Succeeded,
                    result.Result));
        }
    }
}
