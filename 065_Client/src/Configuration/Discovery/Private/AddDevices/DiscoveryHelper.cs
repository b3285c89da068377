/*
 * Static helpers for discovery. They detect error-status changes that other views of one device
 * must share, format device log text, map ApiMode to ApiModeDto, filter out nameless non-camera
 * devices and report them to telemetry, and match a device connection to an address.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Net;
using CA.Core.Telemetering;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using WindowsClientApi.DeviceHandling.Devices;
using ApiMode = Telvonex.Net.ApiMode;

namespace Client.Configuration.Discovery.Private.AddDevices
{
    internal static class DiscoveryHelper
    {
        /// <summary>
        /// True when any of the four error flags differs between the stored and the new status;
        /// other status fields are ignored.
        /// </summary>
        public static bool HasStatusChangeApplicableToOtherViews(DiscoveredDevice discoveredDevice, IDiscoveredDeviceViewModel existingDevice)
        {
            var oldError = existingDevice.Device.ErrorStatusDto;
            var newError = discoveredDevice.ErrorStatusDto;

            return oldError.HasInvalidCredentials != newError.HasInvalidCredentials
                   || oldError.IsCommunicationError != newError.IsCommunicationError
                   || oldError.IsTiltOrientationNotSet != newError.IsTiltOrientationNotSet
                   || oldError.IsFaultyDevice != newError.IsFaultyDevice;
        }

        public static string CreateDeviceLogText(DiscoveredDevice device)
        {
            return CA.Core.Text.Format.Text(
                "Mac address: {0}, Address: {1}:{2}, Model: {3}, Server: {4}",
                device.MacAddress,
                device.DeviceConnection.MainAddress,
                device.DeviceConnection.MainPort,
                device.Model,
                device.ServerId);
        }

        /// <summary>
        /// Any value without its own case falls through the default branch to Uninitialized.
        /// </summary>
        public static ApiModeDto ToApiModeDto(ApiMode apiMode)
        {
            switch (apiMode)
            {
                case ApiMode.Uninitialized:
                default:
                    return ApiModeDto.Uninitialized;
                case ApiMode.Edge:
                    return ApiModeDto.Edge;
                case ApiMode.Laser:
                    return ApiModeDto.Laser;
                case ApiMode.Vlpr:
                    return ApiModeDto.Vlpr;
                case ApiMode.Unsupported:
                    return ApiModeDto.Unsupported;
                case ApiMode.MultiSensor:
                    return ApiModeDto.MultiSensor;
                case ApiMode.Radar:
                    return ApiModeDto.Radar;
            }
        }

        /// <summary>
        /// Entries that are not cameras and have a null or empty name count as invalid. Each one is
        /// sent at once as a warning telemetry event with model, manufacturer, protocol,
        /// authentication, product type and firmware. The returned Except sequence is evaluated
        /// lazily, uses default equality and also drops duplicates.
        /// </summary>
        public static IEnumerable<IDiscoveredDeviceViewModel> RemoveAndReportInvalidDevicesToTelemetry(IReadOnlyCollection<IDiscoveredDeviceViewModel> devices)
        {
            var invalidCamerasWithoutName = devices.Where(x => !x.IsCamera && string.IsNullOrEmpty(x.Device.Name)).ToList();
            foreach (var vm in invalidCamerasWithoutName)
            {
                Telemetry.Event(
                    TelemetryCategory.Warning,
                    "CustomErrorAddDeviceWithoutName",
                    new TelemetryProperties
                    {
                        { TelemetryProperty.BaseModelName, vm.Model },
                        { TelemetryProperty.ProductProviderName, vm.Manufacturer },
                        { TelemetryProperty.ProtocolType, vm.Device.DeviceConnection.Protocol.ToString() },
                        { TelemetryProperty.ProtocolAuthMethod, vm.Device.DeviceConnection.Authentication.ToString() },
                        { TelemetryProperty.ProductType, vm.Device.ProductType.ToString() },
                        { TelemetryProperty.ProductVersion, vm.Device.FirmwareVersion }
                    });
            }

            return devices.Except(invalidCamerasWithoutName);
        }

        /// <summary>
        /// Null on either side gives false; otherwise the main address must equal the given address
        /// and the ports must match.
        /// </summary>
        public static bool IsSameDevice(DeviceConnection deviceConnection, AddressInformation addressInformation)
        {
            return deviceConnection is not null && addressInformation is not null
                   && deviceConnection.MainAddress == addressInformation.Address
                   && HasSameOrDefaultPort(deviceConnection.MainPort, addressInformation.Port);
        }

        /// <summary>
        /// An expected port of -1 accepts main port 80 or 443. For example, 443 with -1 is true,
        /// 8080 with -1 is false, and 8080 with 8080 is true.
        /// </summary>
        private static bool HasSameOrDefaultPort(int mainPort, int expectedPort)
        {
            return mainPort == expectedPort || (expectedPort == -1 && (mainPort == 80 || mainPort == 443));
        }
    }
}
