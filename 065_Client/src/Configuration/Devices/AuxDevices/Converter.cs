/*
 * Converts aux devices to and from the editable DeviceModel, and between aux devices and the DTOs
 * exchanged with the server for edit and remove operations. ToDeviceModel and ToAuxDevice each
 * handle one device in one direction, and ToEditAuxDeviceRequestDtos builds outgoing edit
 * requests. The two ToAuxDeviceOperationResults overloads turn server results back into AuxDevice
 * objects paired with a success flag. Api modes cross between the two enums through the private
 * mappers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Net;
using Client.Configuration.Devices.AddEditDevices;
using Client.Management.Common.Devices;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Configuration.Devices.AuxDevices
{
    internal static class Converter
    {
        /// <summary>
        /// Starts from a clone of the template, so every property not copied below keeps the
        /// template's value. Names is replaced by a one-element list holding the aux device's
        /// single Name.
        /// </summary>
        public static DeviceModel ToDeviceModel(AuxDevice auxDevice, DeviceModel deviceModel)
        {
            var result = (DeviceModel)deviceModel.Clone();
            result.DeviceConnection = (DeviceConnection)auxDevice.DeviceConnection.Clone();
            result.Model = auxDevice.Model;
            result.Manufacturer = auxDevice.Manufacturer;
            result.ProductType = auxDevice.ProductType;
            result.MacAddress = auxDevice.MacAddress;
            result.Names = new List<string> { auxDevice.Name };
            result.NetworkStatus = auxDevice.NetworkStatus;
            result.MaintenanceStatus = auxDevice.MaintenanceStatus;
            result.AuxDeviceVersion = auxDevice.AuxDeviceVersion;
            return result;
        }

        public static AuxDevice ToAuxDevice(DeviceModel deviceModel)
        {
            // The api mode is always set to ApiMode.Latest rather than taken from the model, and
            // the thirteenth argument is left at its default.
            return new AuxDevice(
                (Guid)deviceModel.ServerId,
                (DeviceConnection)deviceModel.DeviceConnection.Clone(),
                deviceModel.Model,
                deviceModel.Manufacturer,
                ApiMode.Latest,
                deviceModel.MacAddress,
                deviceModel.Name,
                deviceModel.NetworkStatus,
                deviceModel.MaintenanceStatus,
                deviceModel.Id,
                deviceModel.Version,
                deviceModel.AuxDeviceVersion,
                default,
                deviceModel.ProductType);
        }

        public static IList<AuxDeviceOperationResult> ToAuxDeviceOperationResults(
            IEnumerable<RemoveDeviceResultDto> removeDeviceResultDtos)
        {
            // Results without a device connection are dropped before mapping, because
            // CreateAuxDeviceOperationResult calls Clone on that connection. The returned list can
            // therefore be shorter than the input.
            return removeDeviceResultDtos.Where(result => result.DeviceConnection != null)
                .Select(CreateAuxDeviceOperationResult).ToList();
        }

        public static IReadOnlyList<EditAuxDeviceRequestDto> ToEditAuxDeviceRequestDtos(
            IReadOnlyList<AuxDevice> devices)
        {
            return devices.Convert(ToEditAuxDeviceRequestDto);
        }

        public static IList<AuxDeviceOperationResult> ToAuxDeviceOperationResults(
            IEnumerable<EditAuxDeviceResultDto> addAuxDeviceResultDtos)
        {
            return addAuxDeviceResultDtos.Select(CreateAuxDeviceOperationResult).ToList();
        }

        private static EditAuxDeviceRequestDto ToEditAuxDeviceRequestDto(AuxDevice device)
        {
            // These checks guard the .Value reads below. The request carries two entities with the
            // same Id, one versioned by DeviceVersion and one by AuxDeviceVersion.
            Parameter.Requires(device.Id.HasValue);
            Parameter.Requires(device.DeviceVersion.HasValue);
            Parameter.Requires(device.AuxDeviceVersion.HasValue);
            Parameter.RequiresNotNull(device.Name);

            return new EditAuxDeviceRequestDto(
                device.ServerId,
                new EntityDto(device.Id.Value, device.DeviceVersion.Value),
                new EntityDto(device.Id.Value, device.AuxDeviceVersion.Value),
                device.DeviceConnection,
                new DeviceCredentialsDto(string.Empty, string.Empty),
                false,
                device.Name,
                ToApiModeDto(device.ApiMode));
        }

        /// <summary>
        /// Converts by underlying numeric value, not by member name. Enum.ToObject keeps the number
        /// as it is, so a number with no matching ApiMode member still yields an ApiMode holding
        /// that number.
        /// </summary>
        private static ApiMode ToApiMode(ApiModeDto apiMode)
        {
            return (ApiMode)Enum.ToObject(typeof(ApiMode), apiMode);
        }

        private static ApiModeDto ToApiModeDto(ApiMode apiMode)
        {
            return (ApiModeDto)Enum.ToObject(typeof(ApiModeDto), apiMode);
        }

        /// <summary>
        /// A remove result supplies only the server, the connection and the entity id and version.
        /// The descriptive fields are therefore null and the statuses start at Unknown and Idle.
        /// The raw Result is kept next to the boolean, which is true only for
        /// DeviceOperationResult.Success.
        /// </summary>
        private static AuxDeviceOperationResult CreateAuxDeviceOperationResult(RemoveDeviceResultDto result)
        {
            var auxDevice = new AuxDevice(result.ServerId,
                (DeviceConnection)result.DeviceConnection.Clone(),
                null,
                null,
                ApiMode.Latest,
                null,
                null,
                NetworkStatus.Unknown,
                MaintenanceStatus.Idle,
                result.Entity.Id,
                result.Entity.Version,
                null,
                default,
                default);

            return new AuxDeviceOperationResult(result.ServerId, auxDevice,
                result.Result == DeviceOperationResult.Success, result.Result);
        }

        /// <summary>
        /// The device version comes from DeviceEntity and the aux-device version from
        /// AuxDeviceEntity, mirroring the two entities sent by ToEditAuxDeviceRequestDto. The api
        /// mode is mapped back through ToApiMode.
        /// </summary>
        private static AuxDeviceOperationResult CreateAuxDeviceOperationResult(EditAuxDeviceResultDto result)
        {
            var auxDevice = new AuxDevice(result.ServerId,
                (DeviceConnection)result.DeviceConnection.Clone(),
                result.Model,
                result.Manufacturer,
                ToApiMode(result.ApiMode),
                result.MacAddress,
                result.Name,
                NetworkStatus.Unknown,
                MaintenanceStatus.Idle,
                result.DeviceEntity.Id,
                result.DeviceEntity.Version,
                result.AuxDeviceEntity.Version,
                default,
                result.ProductType);

            return new AuxDeviceOperationResult(result.ServerId, auxDevice,
                result.Result == DeviceOperationResult.Success, result.Result);
        }
    }
}
