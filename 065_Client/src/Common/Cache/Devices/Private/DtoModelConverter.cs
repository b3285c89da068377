/*
 * Converts manageable device DTOs from the server into DeviceModel instances for the device
 * cache's full reloads and incremental updates.
 */
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.DeviceHandling.Devices;
using Client.Views.OnScreenControl;
using Client.Management.Common.Devices;
using WindowsClientApi.Common.ServerManagement;

namespace Client.Common.Cache.Devices.Private
{
    internal static class DtoModelConverter
    {
        /// <summary>
        /// The result is materialised with ToList, so enumerating it again yields the same model
        /// objects the cache stores and later mutates.
        /// </summary>
        public static IEnumerable<DeviceModel> ToDeviceModels(IEnumerable<ManageableDeviceDto> manageableDeviceList)
            => manageableDeviceList.Select(ToDeviceModel).ToList();

        /// <summary>
        /// Names come from CameraNames, and on-screen controls go through DtoDoConverter. PiaIcon
        /// and IsPlaceholder are not set, so callers assign the icon.
        /// </summary>
        public static DeviceModel ToDeviceModel(this ManageableDeviceDto manageableDevice) => new(manageableDevice.Id, manageableDevice.Version, manageableDevice.ServerId)
        {
            DeviceConnection = manageableDevice.DeviceConnection,
            Model = manageableDevice.Model,
            Names = manageableDevice.CameraNames,
            MacAddress = manageableDevice.MacAddress,
            Manufacturer = manageableDevice.Manufacturer,
            ProductType = manageableDevice.ProductType,
            NetworkStatus = manageableDevice.NetworkStatus,
            MaintenanceStatus = manageableDevice.MaintenanceStatus,
            DecoderCapabilities = manageableDevice.DecoderCapabilities,
            OnScreenControls = DtoDoConverter.ConvertToDeviceFeatureGroup(manageableDevice.OnScreenControls),
            IsCamera = manageableDevice.IsCamera,
            AuxDeviceVersion = manageableDevice.AuxDeviceVersion,
            ApiMode = manageableDevice.ApiMode
        };

    }
}
