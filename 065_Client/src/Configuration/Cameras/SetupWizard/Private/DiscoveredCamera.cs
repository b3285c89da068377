using Client.Configuration.Devices.AddEditDevices.Wizard;
using System;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace Client.Configuration.Cameras.SetupWizard.Private
{
    /// <summary>
    /// Class for holding discovered camera information.
    /// </summary>
    public class DiscoveredCamera
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DiscoveredCamera"/> class.
        /// </summary>
        /// <param name="camera">
        /// Camera returned from the MulticastDiscoverDevicesRequestHandler.
        /// </param>
        public DiscoveredCamera(DiscoveredCameraDto camera)
        {
            CommunicationAddress = camera.CommunicationAddress;
            // Generated for each instance, so two objects built from the same discovered camera
            // get different identifiers.
            DeviceIdentifier = Guid.NewGuid();
            ErrorStatusDto = camera.ErrorStatusDto;
            HostName = camera.HostName;
            HasMultipleViewAreas = camera.HasMultipleViewAreas;
            HttpPort = camera.HttpPort;
            InterfaceId = camera.InterfaceId;
            IsCredentialVerified = camera.IsCredentialVerified;
            IsPasswordProtected = camera.IsPasswordProtected;
            // Digest support is assumed unless the credential status is HashNotSupported;
            // ErrorStatusDto must not be null here.
            SupportsDigest = ErrorStatusDto.CredentialStatus != CredentialStatus.HashNotSupported;
            MaxPasswordLength = camera.MaxPasswordLength;
            Model = camera.Model;
            Name = camera.ViewAreaName;
            SerialNumber = camera.SerialNumber;
            // The DTO's ServerId is read through the Dto base type and cast to the client ServerId
            // type.
            ServerId = (ServerId)((Dto)camera).ServerId;
            UniqueId = camera.UniqueId;
            VideoSource = camera.VideoSource;
        }

        /// <summary>
        /// Gets ServerId in combination with HostName used to identify cameras
        /// </summary>
        public ServerId ServerId { get; private set; }

        /// <summary>
        /// Gets or sets the ips4 address of the camera.
        /// </summary>
        public string CommunicationAddress { get; set; }

        /// <summary>
        /// Gets or sets the host name address of the camera.
        /// </summary>
        public string HostName { get; set; }

        /// <summary>
        /// Gets or sets HttpPort used to communicate over http with camera
        /// </summary>
        public int HttpPort { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use host name as communication address, only used if address is to be changed
        /// </summary>
        public bool UseHostNameWhenPossible { get; set; }

        /// <summary>
        /// Gets the DeviceIdentifier
        /// </summary>
        public Guid DeviceIdentifier { get; private set; }

        /// <summary>
        /// Gets address model used to display device information
        /// </summary>
        public DisplayAddress DisplayAddress
        {
            // Builds a new DisplayAddress on every read, so it reflects the current address, host
            // name, port and host-name preference.
            get
            {
                return new DisplayAddress(System.Net.IPAddress.Parse(CommunicationAddress), HostName, HttpPort, UseHostNameWhenPossible);
            }
        }

        /// <summary>
        /// Gets the camera's unique identifier.
        /// </summary>
        public string UniqueId { get; private set; }

        /// <summary>
        /// Gets or sets the camera's serial number.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the camera's product name.
        /// </summary>
        public string Model { get; set; }

        /// <summary>
        /// Gets the camera's Interface ID
        /// </summary>
        public string InterfaceId { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the camera is password protected
        /// </summary>
        public bool? IsPasswordProtected { get; set; }

        /// <summary>
        /// Gets or sets maximum length a camera password can consist of.
        /// </summary>
        public int MaxPasswordLength { get; set; }

        /// <summary>
        /// Gets or sets error status
        /// </summary>
        public ErrorStatusDto ErrorStatusDto { get; set; }

        /// <summary>
        /// Gets or sets view area name on the camera
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the video source.
        /// </summary>
        public int VideoSource { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use host name.
        /// </summary>
        public bool UseHostName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether it is a multi view area camera.
        /// </summary>
        public bool HasMultipleViewAreas { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether credential is verified with user.
        /// </summary>
        public bool IsCredentialVerified { get; set; }

        /// <summary>
        /// Gets a value indicating whether the camera has Digest credentials.
        /// </summary>
        public bool SupportsDigest { get; private set; }

        /// <summary>
        /// Method for checking if two cameras are the camera
        /// </summary>
        /// <param name="discoveredCamera">
        /// Camera to add of type DiscoveredCamera
        /// </param>
        /// <returns>
        /// True if same false otherwise.
        /// </returns>
        public bool IsSameCamera(DiscoveredCamera discoveredCamera)
        {
            // Without a UniqueId, different communication addresses mean different cameras; with
            // equal addresses the checks below still apply.
            if (string.IsNullOrEmpty(UniqueId) && CommunicationAddress != discoveredCamera.CommunicationAddress)
            {
                return false;
            }

            // A camera with invalid credentials is matched on communication address alone, since
            // its UniqueId and VideoSource cannot be relied on.
            if (ErrorStatusDto.HasInvalidCredentials && CommunicationAddress == discoveredCamera.CommunicationAddress)
            {
                return true;
            }

            // Otherwise two entries match only when both UniqueId and VideoSource are equal; for
            // example, two view areas of one camera differ by VideoSource. Two null UniqueIds also
            // compare equal.
            return UniqueId == discoveredCamera.UniqueId && VideoSource == discoveredCamera.VideoSource;
        }
    }
}
