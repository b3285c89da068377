/*
 * Asks a server to set a discovered camera's tilt orientation. The device is identified by its
 * discovery id plus either a ConnectionInfoDto or a discovered-device connection.
 */
using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
using WindowsClientApi.DeviceHandling.DeviceDiscovery;

namespace WindowsClientApi.Video.CameraInstallation {

	[DataContract]
	public class SetTiltOrientationDto : Dto {

		/// <summary>
		/// This form leaves DiscoveredDeviceConnection null, and the second constructor mirrors it
		/// by leaving ConnectionInfo null, so readers must check which of the two is set.
		/// </summary>
		public SetTiltOrientationDto(Guid serverId, ConnectionInfoDto connectionInfo, string discoveryId, TiltOrientationType tiltOrientation) : base(serverId) {
			ConnectionInfo = connectionInfo;
			DiscoveryId = discoveryId;
			TiltOrientation = tiltOrientation;
		}

		[DataMember]
		public ConnectionInfoDto ConnectionInfo { get; private set; }

        [DataMember]
		public string DiscoveryId { get; private set; }

        [DataMember]
		public TiltOrientationType TiltOrientation { get; private set; }

		// The newer discovery pages send the discovered device's connection instead of a ConnectionInfoDto.
		public SetTiltOrientationDto(Guid serverId, DiscoveredDeviceConnectionDto discoveredDeviceConnection, string discoveryId, TiltOrientationType tiltOrientation) : base(serverId) {
			DiscoveredDeviceConnection = discoveredDeviceConnection;
			DiscoveryId = discoveryId;
			TiltOrientation = tiltOrientation;
		}

		[DataMember]
		public DiscoveredDeviceConnectionDto DiscoveredDeviceConnection { get; private set; }
    }
}
