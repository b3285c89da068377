/*
 * Describes a camera to add: how to reach it (address, port, whether digest authentication is
 * required), which video view it uses, and details found about it, such as its name, MAC address,
 * API mode and password protection.
 */
using Telvonex.Core.Contracts;

using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;

namespace WindowsClientApi.Video.CameraInstallation {
	[DataContract]
	public class AddCameraDto :Dto {

        public AddCameraDto(string address, int port, string videoViewToken, bool requireDigest, string name, string macAddress, ApiModeDto apiMode, bool? isPasswordProtected, bool hasMultipleViewAreas, string interfaceId) {
			// The video view token is the only argument checked, and the check runs before any
			// property is set.
			Parameter.RequiresNotNull(videoViewToken);
            Address = address;
			Port = port;
			VideoViewToken = videoViewToken;
			RequireDigest = requireDigest;
			Name = name;
			MacAddress = macAddress;
			ApiMode = apiMode;
            // IsPasswordProtected is nullable, so besides true and false it can be left unknown.
            IsPasswordProtected = isPasswordProtected;
            HasMultipleViewAreas = hasMultipleViewAreas;
            InterfaceId = interfaceId;
        }

		[DataMember]
		public string Address {get; private set;}

		[DataMember]
		public int Port{get; private set;}

		[DataMember]
		public string VideoViewToken{get; private set;}

		[DataMember]
		public bool RequireDigest {get; private set;}
		
        [DataMember]
		public string Name {get; private set;}

		[DataMember]
		public string MacAddress {get; private set;}

        [DataMember]
		public ApiModeDto ApiMode {get; private set;}

		[DataMember]
		public bool? IsPasswordProtected {get; private set;}

		/// <summary>
		/// Unlike the members above, HasMultipleViewAreas and InterfaceId have public setters and
		/// can be changed after construction.
		/// </summary>
		[DataMember]
		public bool HasMultipleViewAreas {get; set;}

		[DataMember]
		public string InterfaceId {get; set;}
    }
}
