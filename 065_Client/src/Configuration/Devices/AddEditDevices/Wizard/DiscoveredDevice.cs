/*
 * Mutable wizard-side copy of a discovered device dto that converts its server id and API mode and
 * adds a fresh identifier. The wizard pages fill in credentials and a host-name preference on it.
 * From these values it derives a sortable DisplayAddress and the security mode that a connection
 * must use.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Net;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using WindowsClientApi.DeviceHandling.Devices;
using System;

namespace Client.Configuration.Devices.AddEditDevices.Wizard
{
    public class DiscoveredDevice
    {
        public DiscoveredDevice(DiscoveredDeviceDto device)
        {
            Parameter.RequiresNotNull(device);

            ServerId = (ServerId)device.ServerId;
            IpAddress = device.IpAddress;
            InterfaceId = device.InterfaceId;
            HostName = device.HostName;
            Port = device.Port;
            ApiMode = Converter.ToApiMode(device.ApiMode);
            MacAddress = device.MacAddress;
            DiscoveryId = device.DiscoveryId;
            Model = device.Model;
            Manufacturer = device.Manufacturer;
            IsPasswordProtected = device.IsPasswordProtected;
            MaxPasswordLength = device.MaxPasswordLength;
            IsSupportingDigest = device.IsSupportingDigest;
            IsHttpsEnabled = device.IsHttpsEnabled;
            ErrorStatusDto = device.ErrorStatusDto;

            // A new Guid per construction, so two wrappers of the same dto get different
            // identifiers; Converter sends it as the device identifier in ConnectionInfoDto.
            DeviceIdentifier = Guid.NewGuid();
        }

        public ServerId ServerId { get; }

        public string IpAddress { get; set; }

        public string InterfaceId { get; set; }

        public string HostName { get; set; }

        public int Port { get; set; }

        /// <summary>
        /// Starts false; UserName and Password likewise stay null until assigned.
        /// </summary>
        public bool UseHostNameWhenPossible { get; set; }

        public Guid DeviceIdentifier { get; }

        public DisplayAddress DisplayAddress
        {
            get
            {
                // IPAddress.Parse throws if IpAddress is null or not an IP literal; a new
                // DisplayAddress is built on every read.
                return new DisplayAddress(System.Net.IPAddress.Parse(IpAddress), HostName, Port, UseHostNameWhenPossible);
            }
        }

        public ApiMode ApiMode { get; set; }

        public string MacAddress { get; set; }

        public string DiscoveryId { get; }

        public string Model { get; set; }

        public string Manufacturer { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool? IsPasswordProtected { get; set; }

        public int MaxPasswordLength { get; set; }

        public bool IsSupportingDigest { get; set; }

        public bool IsHttpsEnabled { get; set; }

        public ErrorStatusDto ErrorStatusDto { get; set; }

        public string NewIpAddress { get; set; }
        
        public RequiredSecurityMode RequiredSecurityMode
        {
            get
            {
                // HTTPS takes precedence over Digest; e.g. a device with both HTTPS and digest
                // support requires HTTPS or self-signed HTTPS, and one with neither requires None.
                if (this.IsHttpsEnabled)
                {
                    return RequiredSecurityMode.Https | RequiredSecurityMode.HttpsSelfSigned;
                }

                if (this.IsSupportingDigest)
                {
                    return RequiredSecurityMode.Digest;
                }

                return RequiredSecurityMode.None;
            }
        }
    }
}
