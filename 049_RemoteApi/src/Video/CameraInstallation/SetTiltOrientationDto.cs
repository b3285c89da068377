using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.DeviceCredentials;

namespace WindowsClientApi.Video.CameraInstallation {

	/// <summary>
	/// Request to set the tilt orientation of a discovered device, using the supplied connection
	/// details.
	/// </summary>
	[DataContract]
	public class SetTiltOrientationDto : Dto {

		public SetTiltOrientationDto(Guid serverId, ConnectionInfoDto connectionInfo, string discoveryId, TiltOrientationType tiltOrientation) : base(serverId) {
			ConnectionInfo = connectionInfo;
			DiscoveryId = discoveryId;
			TiltOrientation = tiltOrientation;
		}

		[DataMember]
		public ConnectionInfoDto ConnectionInfo { get; private set; }

        /// <summary>
        /// DiscoveryId picks the device from discovery results.
        /// </summary>
        [DataMember]
		public string DiscoveryId { get; private set; }

        [DataMember]
		public TiltOrientationType TiltOrientation { get; private set; }
    }
}
