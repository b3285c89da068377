/*
 * Maps wizard DiscoveredDevice objects into the request dtos for setting a password, adding
 * devices and verifying credentials, and converts between the two API mode enums. Each mapper
 * picks the address to contact, copies port, MAC address and interface id, and converts the server
 * id to a Guid with an explicit cast.
 */
using Telvonex.Core.Contracts;
using Telvonex.Net;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.UserHandling;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Client.Configuration.Devices.AddEditDevices.Wizard
{
    internal static class Converter
    {
        public static SetRootPasswordDto ToSetPasswordDto(DiscoveredDevice device, string newPassword)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(newPassword);

            return new SetRootPasswordDto(device.MacAddress, device.IpAddress, device.Port, device.UserName, device.Password, newPassword, device.IsSupportingDigest, device.InterfaceId);
        }
        
        public static IList<AddDeviceRequestDto> ToAddDeviceRequestDtos(IEnumerable<DiscoveredDevice> devices)
        {
            // ToList builds the returned list once, so Select does not run again each time the
            // result is enumerated; a null sequence makes Select throw ArgumentNullException.
            return devices.Select(
                device =>
                {
                    string ipOrHostName = device.IpAddress;

                    if (device.UseHostNameWhenPossible && !string.IsNullOrWhiteSpace(device.HostName))
                    {
                        ipOrHostName = device.HostName;
                    }

                    return new AddDeviceRequestDto(
                        (Guid)device.ServerId,
                        new WindowsClientApi.Common.ContactInfoDto(ipOrHostName, device.Port, device.UserName, device.Password, device.InterfaceId),
                        ToApiModeDto(device.ApiMode),
                        device.MacAddress,
                        device.RequiredSecurityMode);
                }).ToList();
        }
        
        public static WindowsClientApi.DeviceHandling.DeviceDiscovery.VerifyDeviceRequestDto ToVerifyDeviceRequestDto(DiscoveredDevice device, string userName, string password, bool useDigest)
        {
            return new WindowsClientApi.DeviceHandling.DeviceDiscovery.VerifyDeviceRequestDto(
                (Guid)device.ServerId,
                ToConnectionInfoDto(device, userName, password, useDigest),
                device.DiscoveryId);
        }

        public static WindowsClientApi.DeviceHandling.DeviceCredentials.ConnectionInfoDto ToConnectionInfoDto(DiscoveredDevice device, string userName, string password, bool useDigest)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(userName);
            Parameter.RequiresNotNull(password);
            
            return new WindowsClientApi.DeviceHandling.DeviceCredentials.ConnectionInfoDto(
                (Guid)device.ServerId,
                device.DeviceIdentifier,
                string.IsNullOrWhiteSpace(device.HostName) ? device.IpAddress : device.HostName,
                device.Port,
                ToApiModeDto(device.ApiMode),
                device.MacAddress, userName, password, useDigest, device.InterfaceId);
        }

        internal static ApiMode ToApiMode(ApiModeDto apiMode)
        {
            // Enum.ToObject maps by underlying numeric value, not by name, and does not reject
            // values the target enum lacks, so members correspond only where their numbers match.
            return (ApiMode)Enum.ToObject(typeof(ApiMode), apiMode);
        }

        internal static ApiModeDto ToApiModeDto(ApiMode apiMode)
        {
            return (ApiModeDto)Enum.ToObject(typeof(ApiModeDto), apiMode);
        }
    }
}
