/*
 * Holds one device found during discovery: its network address, identity, capabilities and the
 * recording settings chosen for it. It is built from a NewDeviceDto, and Converter turns it into
 * server DTOs. IsSameDevice decides whether a newly reported device matches this one. Only
 * Snapshot goes through the Notifier base class's Get/Set; the other properties are plain
 * auto-properties.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Net;
using CA.Core.Text;
using Client.Discovery.Private;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;
using WindowsClientApi.Video.CameraInstallation;
using Txt = CA.Core.Text.Txt;

namespace Client.Discovery
{
    public class DiscoveredDevice : Telvonex.UI.Mvvm.Notifier
    {
        public DiscoveredDevice( NewDeviceDto device)
        {
            ApiMode = Converter.ToApiMode(device.ApiModeDto);
            DiscoveryId = device.DiscoveryId;
            CommunicationAddress = device.CommunicationAddress;
            // A fresh Guid is made on every construction, so two instances built from the same DTO
            // never share a DeviceIdentifier. Use IsSameDevice to match devices across discovery
            // runs.
            DeviceIdentifier = Guid.NewGuid();
            ErrorStatusDto = device.ErrorStatusDto;
            HostName = device.HostName;
            HasMultipleViewAreas = device.HasMultipleViewAreas;
            HttpPort = device.HttpPort;
            InterfaceId = device.InterfaceId;
            IsPasswordProtected = device.IsPasswordProtected;
            SupportsDigest = device.IsSupportingDigest;
            SupportsMotion = device.IsSupportingMotion;
            MaxPasswordLength = device.MaxPasswordLength;
            Model = device.Model;
            Manufacturer = device.Manufacturer;
            VideoViewName = device.VideoViewName;
            // Falls back to Model when the device reports no video view name.
            Name = device.VideoViewName ?? device.Model;
            MacAddress = device.MacAddress;
            // The DTO's server id is cast to ServerId.
            ServerId = (ServerId) device.ServerId;
            VideoViewToken = device.VideoViewToken;
            // Starts empty. Converter reads this list to build the per-server connection and
            // install lists.
            OtherServers = new List<ServerId>();
            ProductType = device.ProductType;
            IsCamera = device.IsCamera;
            Snapshot = null;
        }

        public ServerId ServerId { get; }
        public bool IsCamera { get; set; }
        public IList<ServerId> OtherServers { get; set; }
        public ProductType ProductType { get; set; }
        public string CommunicationAddress { get; set; }
        public string HostName { get; set; }
        public string VideoViewName { get; set; }
        public int HttpPort { get; set; }
        public Guid DeviceIdentifier { get; }
        /// <summary>
        /// A new DisplayAddress is built from the current address, host name and port on every
        /// read, so it reflects later changes to those properties.
        /// </summary>
        public DisplayAddress DisplayAddress => new DisplayAddress(CommunicationAddress, HostName, HttpPort, true);
        public ApiMode ApiMode { get; set; }
        public string DiscoveryId { get; }
        public string MacAddress { get; set; }
        public string Model { get; set; }
        public string Manufacturer { get; set; }
        public string InterfaceId { get; }
        public bool? IsPasswordProtected { get; set; }
        public int MaxPasswordLength { get; set; }
        public ErrorStatusDto ErrorStatusDto { get; set; }
        public string Name { get; set; }
        public string VideoViewToken { get; set; }
        public bool HasMultipleViewAreas { get; set; }
        public bool SupportsDigest { get; set; }
        public bool SupportsMotion { get; set; }
        public IDictionary<RecordingType, string> RecordingTypes { get; set; }
        public RecordingType RecordingType { get; set; }
        public DriveInfoData RecordingDisk { get; set; }
        public TimeSpan? RetentionTime { get; set; }

        public ImageSource Snapshot
        {
            get { return Get<ImageSource>(); }
            set { Set(value); }
        }

        /// <summary>
        /// True only for OpenApi devices that have multiple view areas and whose view token is not
        /// "0".
        /// </summary>
        public bool IsViewArea => ApiMode == ApiMode.OpenApi && HasMultipleViewAreas && VideoViewToken != "0";

        public override string ToString()
        {
            // With DiscoveryId "abc" and token "2" the text is "DiscoveredCamera abc:2". With a
            // null token, no colon is added.
            var viewToken = VideoViewToken == null ? "" : ":" + VideoViewToken;
            return Txt.I(FormattableStringFactory.Create("DiscoveredCamera {0}{1}", DiscoveryId, viewToken));
        }

        public bool IsSameDevice(DiscoveredDevice discoveredDevice)
        {
            var deviceIsSame = false;
            // MAC addresses decide identity when both sides have a non-blank one. Otherwise
            // address and port must both match.
            if (!string.IsNullOrWhiteSpace(MacAddress) && !string.IsNullOrWhiteSpace(discoveredDevice.MacAddress))
            {
                deviceIsSame = MacAddress == discoveredDevice.MacAddress;
            }
            else
            {
                deviceIsSame = (CommunicationAddress == discoveredDevice.CommunicationAddress &&
                                HttpPort == discoveredDevice.HttpPort);
            }

            // For a device with invalid credentials, the view token is not compared, so every view
            // area at that address counts as the same device.
            if (ErrorStatusDto.HasInvalidCredentials)
                return deviceIsSame;


            // Only this instance's null token acts as a wildcard. A.IsSameDevice(B) can be true
            // while B.IsSameDevice(A) is false when only A's token is null.
            return deviceIsSame &&
                   (VideoViewToken == null || VideoViewToken == discoveredDevice.VideoViewToken);
        }
    }
}
