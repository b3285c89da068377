using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Video.CameraInstallation {

    /// <summary>
    /// Full install request: the camera, its drive, the servers involved and how long recordings
    /// are kept.
    /// </summary>
    [DataContract]
    public class CameraToInstallDto : Dto {

		public CameraToInstallDto(Guid serverid, AddCameraDto camera, AddDriveDto drive, IReadOnlyList<ServerIdDto> servers, TimeSpan? daysToKeep) : base(serverid) {
			Camera = camera;
			Drive = drive;
			Servers = servers;
			DaysToKeep = daysToKeep;
		}

        [DataMember]
		public AddCameraDto Camera { get; private set; }

        [DataMember]
		public IReadOnlyList<ServerIdDto> Servers { get; private set; }

        [DataMember]
        public AddDriveDto Drive { get; private set; }

        /// <summary>
        /// Null means no retention period is given.
        /// </summary>
        [DataMember]
		public TimeSpan? DaysToKeep { get; private set; }
    }
}
