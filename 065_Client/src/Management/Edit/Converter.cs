/*
 * Converts between the management DeviceModel and AuxDevice, and turns edit and remove service
 * results into AuxDeviceOperationResult objects. Conversions that build a DeviceModel or an
 * AuxDevice hand on a clone of the DeviceConnection rather than the source's own instance. Fields
 * the source does not carry are filled with fixed values such as ApiMode.None,
 * NetworkStatus.Unknown and MaintenanceStatus.NotAvailable. Edit requests are checked for the ids,
 * versions and name they need before they are built.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Net;
using Client.Configuration.Devices.AddEditDevices;
using Client.Management.Common.Devices;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.Edit
{
    /// <summary>
    ///   Converts between domain objects.
    /// </summary>
    internal static class Converter
    {
        /// <summary>
        ///   Convert an AuxDevice to Management DeviceModel
        /// </summary>
        /// <param name="auxDevice">An AuxDevice object</param>
        /// <param name="deviceModel">Management DeviceModel.</param>
        /// <returns>Management DeviceModel from an AuxDevice object.</returns>
        public static DeviceModel ToDeviceModel(AuxDevice auxDevice, DeviceModel deviceModel)
        {
            // Starting from a clone of the given model means properties this method does not set,
            // such as Id, ServerId and Version, keep the model's values while the device fields
            // below are taken from auxDevice.
            var newDeviceModel = (DeviceModel)deviceModel.Clone();
            newDeviceModel.DeviceConnection = (DeviceConnection)auxDevice.DeviceConnection.Clone();
            newDeviceModel.Model = auxDevice.Model;
            newDeviceModel.Manufacturer = auxDevice.Manufacturer;
            newDeviceModel.ProductType = auxDevice.ProductType;
            newDeviceModel.MacAddress = auxDevice.MacAddress;
            newDeviceModel.Name = auxDevice.Name;
            newDeviceModel.NetworkStatus = auxDevice.NetworkStatus;
            newDeviceModel.MaintenanceStatus = auxDevice.MaintenanceStatus;
            newDeviceModel.AuxDeviceVersion = auxDevice.AuxDeviceVersion;

            return newDeviceModel;
        }

        /// <summary>
        /// Builds an AuxDevice from a model. Values the model does not hold are fixed here:
        /// ApiMode.None, sessionOutdated and importAndOverwrite false, and an empty Guid for
        /// srcGuid. The model's Id and Version become deviceId and deviceVersion.
        /// </summary>
        public static AuxDevice ToAuxDevice(DeviceModel deviceModel)
        {
            return new AuxDevice(
                // Dto properties
                serverId: deviceModel.ServerId,

                // DeviceDtoBase/AddDeviceRequestDto properties
                deviceConnection: (DeviceConnection)deviceModel.DeviceConnection.Clone(),
                model: deviceModel.Model,
                manufacturer: deviceModel.Manufacturer,
                apiMode: ApiMode.None,
                macAddress: deviceModel.MacAddress,
                name: deviceModel.Name,
                networkStatus: deviceModel.NetworkStatus,
                maintenanceStatus: deviceModel.MaintenanceStatus,
                sessionOutdated: false,
                importAndOverwrite: false,

                // AddDeviceResultDto properties
                deviceId: deviceModel.Id,
                deviceVersion: deviceModel.Version,

                // AddAuxDeviceResultDto
                auxDeviceVersion: deviceModel.AuxDeviceVersion,
                srcGuid: default(System.Guid),
                productType: deviceModel.ProductType);
        }

        /// <summary>
        /// Results without a connection are dropped because the per-result conversion clones
        /// DeviceConnection and would fail on null. For example, three results with one null
        /// connection give a list of two.
        /// </summary>
        public static IList<AuxDeviceOperationResult> ToAuxDeviceOperationResults(
            IEnumerable<RemoveDeviceResultDto> removeDeviceResultDtos)
        {
            return removeDeviceResultDtos
                .Where(result => result.DeviceConnection != null)
                .Select(CreateAuxDeviceOperationResult)
                .ToList();
        }

        /// <summary>
        /// Passes ToEditAuxDeviceRequestDto to Convert as the per-device mapping, so any device
        /// lacking an id, either version or a name fails its precondition checks.
        /// </summary>
        public static IReadOnlyList<EditAuxDeviceRequestDto> ToEditAuxDeviceRequestDtos(
            IReadOnlyList<AuxDevice> devices)
        {
            return devices.Convert(ToEditAuxDeviceRequestDto);
        }

        /// <summary>
        /// Unlike the remove overload this does no null filtering, so every result must carry a
        /// DeviceConnection for the clone in the conversion to succeed.
        /// </summary>
        public static IList<AuxDeviceOperationResult> ToAuxDeviceOperationResults(
            IEnumerable<EditAuxDeviceResultDto> addAuxDeviceResultDtos)
        {
            return addAuxDeviceResultDtos
                .Select(CreateAuxDeviceOperationResult)
                .ToList();
        }

        #region Private methods

        private static EditAuxDeviceRequestDto ToEditAuxDeviceRequestDto(AuxDevice device)
        {
            // Id, DeviceVersion and AuxDeviceVersion are read with .Value below, and Name is sent
            // as the device name, so each is required up front.
            Parameter.Requires(device.Id.HasValue);
            Parameter.Requires(device.DeviceVersion.HasValue);
            Parameter.Requires(device.AuxDeviceVersion.HasValue);
            Parameter.RequiresNotNull(device.Name);

            // Both entity references use the device's Id: one is paired with the device version,
            // the other with the aux device version. The request is built with enable set to
            // false.
            return new EditAuxDeviceRequestDto(
                serverId: device.ServerId,
                deviceIdVersion: new WindowsClientApi.Common.EntityDto(device.Id.Value, device.DeviceVersion.Value),
                auxDeviceId: new WindowsClientApi.Common.EntityDto(device.Id.Value, device.AuxDeviceVersion.Value),
                deviceConnection: device.DeviceConnection,
                credentials: new WindowsClientApi.DeviceHandling.Devices.DeviceCredentialsDto(string.Empty, string.Empty),
                enable: false,
                deviceName: device.Name);
        }

        private static ApiMode ToApiMode(ApiModeDto apiMode)
        {
            // Maps by underlying numeric value, not by name: an ApiModeDto with value N becomes
            // the ApiMode with value N, and Enum.ToObject does not check that a matching named
            // member exists.
            return (ApiMode)System.Enum.ToObject(typeof(ApiMode), apiMode);
        }

        private static AuxDeviceOperationResult CreateAuxDeviceOperationResult(RemoveDeviceResultDto result)
        {
            // A remove result only supplies server, connection and entity id/version, so the
            // descriptive fields are null and the statuses get their unknown/not-available values.
            var auxDevice = new AuxDevice(
                serverId: result.ServerId,
                deviceConnection: (DeviceConnection)result.DeviceConnection.Clone(),
                model: null,
                manufacturer: null,
                apiMode: ApiMode.None,
                macAddress: null,
                name: null,
                networkStatus: NetworkStatus.Unknown,
                maintenanceStatus: MaintenanceStatus.NotAvailable,
                sessionOutdated: false,
                importAndOverwrite: false,
                deviceId: result.Entity.Id,
                deviceVersion: result.Entity.Version);

            // The success flag is derived from Result, and the raw Result is passed too so callers
            // can tell which failure occurred.
            return new AuxDeviceOperationResult(result.ServerId, auxDevice, result.Result == DeviceOperationResult.Success, result.Result);
        }

        private static AuxDeviceOperationResult CreateAuxDeviceOperationResult(EditAuxDeviceResultDto result)
        {
            // Network and maintenance status are not taken from the edit result and are set to
            // Unknown and NotAvailable. The aux device version comes from AuxDeviceEntity,
            // separately from the device entity's version.
            var auxDevice = new AuxDevice(
                // Dto properties
                serverId: result.ServerId,

                // DeviceDtoBase/AddDeviceRequestDto properties
                deviceConnection: (DeviceConnection)result.DeviceConnection.Clone(),
                model: result.Model,
                manufacturer: result.Manufacturer,
                apiMode: ToApiMode(result.ApiMode),
                macAddress: result.MacAddress,
                name: result.Name,
                networkStatus: NetworkStatus.Unknown,
                maintenanceStatus: MaintenanceStatus.NotAvailable,
                sessionOutdated: false,
                importAndOverwrite: false,

                // AddDeviceResultDto properties
                deviceId: result.DeviceEntity.Id,
                deviceVersion: result.DeviceEntity.Version,

                // AddEditAuxDeviceResultDto
                auxDeviceVersion: result.AuxDeviceEntity.Version,
                srcGuid: default(System.Guid),
                productType: result.ProductType);

            // Success is true only when Result equals DeviceOperationResult.Success; every other
            // value yields false.
            return new AuxDeviceOperationResult(result.ServerId, auxDevice, result.Result == DeviceOperationResult.Success, result.Result);
        }

        #endregion
    }
}
