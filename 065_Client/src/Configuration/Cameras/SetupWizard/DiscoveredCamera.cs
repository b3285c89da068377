/*
 * Holds one camera found by discovery as a mutable model for the setup wizard. The constructor
 * copies the discovery DTO's fields, starts OtherServers empty and Snapshot null, and gives the
 * instance a new DeviceIdentifier. The wizard then fills in recording settings, and Converter
 * reads the camera back into connection, add and install DTOs. IsSameCamera decides whether two
 * instances describe one physical camera.
 */
using Client.Configuration.Devices.AddEditDevices.Wizard;
using Client.Discovery;
namespace Client.Configuration.Cameras.SetupWizard
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Media;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Net;
    using Telvonex.UI.Mvvm;
    using CA.Core.Text;
    using WindowsClientApi.DeviceHandling.DeviceDiscovery;
    using WindowsClientApi.Video.CameraInstallation;
    using Client.Configuration.Cameras.SetupWizard.Private;

    public class DiscoveredCamera : Notifier
    {
        public DiscoveredCamera(DiscoveredCameraDto camera)
        {
            ApiMode = Converter.ToApiMode(camera.ApiModeDto);
            DiscoveryId = camera.DiscoveryId;
            CommunicationAddress = camera.CommunicationAddress;
            // A fresh Guid is made per instance, so two objects built from the same DTO get
            // different identifiers; matching cameras across discoveries is left to IsSameCamera.
            DeviceIdentifier = Guid.NewGuid();
            ErrorStatusDto = camera.ErrorStatusDto;
            HostName = camera.HostName;
            HasMultipleViewAreas = camera.HasMultipleViewAreas;
            HttpPort = camera.HttpPort;
            InterfaceId = camera.InterfaceId;
            IsPasswordProtected = camera.IsPasswordProtected;
            SupportsDigest = camera.IsSupportingDigest;
            SupportsMotion = camera.IsSupportingMotion;
            MaxPasswordLength = camera.MaxPasswordLength;
            Model = camera.Model;
            Manufacturer = camera.Manufacturer;
            Name = camera.VideoViewName;
            MacAddress = camera.MacAddress;
            ServerId = (ServerId)camera.ServerId;
            VideoViewToken = camera.VideoViewToken;
            OtherServers = new List<ServerId>();
            Snapshot = null;
        }

        public ImageSource Snapshot
        {
            // Stored through the Notifier base's Get/Set rather than an auto-property, unlike
            // every other property here.
            get { return this.Get<ImageSource>(); }
            set { this.Set(value); }
        }

        public ServerId ServerId { get; }

        public IList<ServerId> OtherServers { get; set; }

        public string CommunicationAddress { get; set; }

        public string HostName { get; set; }

        public int HttpPort { get; set; }

        public bool UseHostNameWhenPossible { get; set; }

        public Guid DeviceIdentifier { get; }

        /// <summary>
        /// Recomputed on each read from the current address, host name, port and
        /// UseHostNameWhenPossible, so it follows later edits.
        /// </summary>
        public DisplayAddress DisplayAddress => new DisplayAddress(this.CommunicationAddress, this.HostName, this.HttpPort, this.UseHostNameWhenPossible);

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

        /// <summary>
        /// Read by Converter to choose the address sent when adding the camera; separate from
        /// UseHostNameWhenPossible, which only feeds DisplayAddress.
        /// </summary>
        public bool UseHostName { get; set; }

        public bool HasMultipleViewAreas { get; set; }

        public bool SupportsDigest { get; set; }

        public bool SupportsMotion { get; set; }

        public IDictionary<RecordingType, string> RecordingTypes { get; set; }

        public RecordingType RecordingType { get; set; }

        public DriveInfoData RecordingDisk { get; set; }

        public TimeSpan? RetentionTime { get; set; }

        public override string ToString()
        {
            // DiscoveryId "d1" with token "t" gives "DiscoveredCamera d1:t"; with no token the
            // result is "DiscoveredCamera d1".
            var token = this.VideoViewToken == null ? string.Empty : ":" + this.VideoViewToken;
            return Txt.I($"DiscoveredCamera {this.DiscoveryId}{token}");
        }

        public bool IsSameCamera(DiscoveredCamera discoveredCamera)
        {
            var isSameCamera = false;
            // MAC addresses decide identity only when both are non-blank; otherwise address and
            // port must both match. Comparisons use string equality, so letter case matters.
            if (!string.IsNullOrWhiteSpace(this.MacAddress) && !string.IsNullOrWhiteSpace(discoveredCamera.MacAddress))
            {
                isSameCamera = this.MacAddress == discoveredCamera.MacAddress;
            }
            else
            {
                isSameCamera = this.CommunicationAddress == discoveredCamera.CommunicationAddress && this.HttpPort == discoveredCamera.HttpPort;
            }

            // Only this instance's error status is checked. With invalid credentials the token is
            // ignored; otherwise tokens must also agree, so the same MAC with tokens "a" and "b"
            // does not count as the same camera.
            if (this.ErrorStatusDto.HasInvalidCredentials)
            {
                return isSameCamera;
            }

            return isSameCamera && this.VideoViewToken == discoveredCamera.VideoViewToken;
        }
    }
}
