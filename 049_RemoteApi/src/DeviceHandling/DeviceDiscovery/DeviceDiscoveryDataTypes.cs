/*
 * Data contracts for device discovery. They cover a request asking a server to verify a discovered
 * device by its connection info and discovery id, a camera discovery outcome paired with its
 * result and discovery types, a user name and password pair, and an auxiliary-device variant of
 * the discovered-device record. Each is filled once through its constructor, and only Name on the
 * auxiliary record can be set afterwards.
 */
using System.Runtime.Serialization;

using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
using WindowsClientApi.DeviceHandling.Devices;

namespace WindowsClientApi.DeviceHandling.DeviceDiscovery {

	[DataContract]
	public class VerifyDeviceRequestDto : Dto {
		/// <summary>
		/// serverId goes to the Dto base, and the connection info and discovery id are stored as
		/// given, null included.
		/// </summary>
		public VerifyDeviceRequestDto(System.Guid serverId, ConnectionInfoDto connectionInfoDto, string discoveryId) : base(serverId) {
			ConnectionInfoDto = connectionInfoDto;
			DiscoveryId = discoveryId;
		}

		[DataMember]
		public ConnectionInfoDto ConnectionInfoDto { get; private set; }

		[DataMember]
		public string DiscoveryId { get; private set; }
	}

	[DataContract]
	public class DiscoveredCameraResultDto {
		public DiscoveredCameraResultDto(DiscoveredCameraDto discoveredCameraDto, DiscoveryResultTypeDto resultType, DiscoveryTypeDto discoveryType) {
			DiscoveredCameraDto = discoveredCameraDto;
			ResultTypeDto = resultType;
			DiscoveryTypeDto = discoveryType;
		}

		[DataMember]
		public DiscoveredCameraDto DiscoveredCameraDto { get; private set; }

		[DataMember]
		public DiscoveryResultTypeDto ResultTypeDto { get; private set; }

		[DataMember]
		public DiscoveryTypeDto DiscoveryTypeDto { get; private set; }
	}

	[DataContract]
	public class CredentialDto : Dto {
		/// <summary>
		/// Passes no server id, so the base's parameterless constructor runs instead.
		/// </summary>
		public CredentialDto(string userName, string password) {
			UserName = userName;
			Password = password;
		}

		[DataMember]
		public string UserName { get; private set; }

		[DataMember]
		public string Password { get; private set; }
	}

	[DataContract]
	public class DiscoveredAuxiliaryDeviceDto : DiscoveredDeviceDto {

		/// <summary>
		/// Hands every argument to DiscoveredDeviceDto in the same order and adds nothing itself,
		/// so Name stays null until it is assigned.
		/// </summary>
		public DiscoveredAuxiliaryDeviceDto(string ipAddress, int httpPort, string hostName, ApiModeDto apiMode, string macAddress, string discoveryId,
			string model, string manufacturer, bool? isPasswordProtected, int maxPasswordLength,
			bool isSupportingHttps, bool isSupportingDigest, ErrorStatusDto errorStatusDto, string interfaceId) : base(
				ipAddress, httpPort, hostName, apiMode, macAddress, discoveryId, model, manufacturer, isPasswordProtected, maxPasswordLength, isSupportingHttps, isSupportingDigest,
				errorStatusDto, interfaceId) {
		}

		/// <summary>
		/// Has no [DataMember], so DataContractSerializer leaves it out and a Name set on one side
		/// does not cross the wire.
		/// </summary>
		public string Name { get; set; }

	}
}
