/*
 * Describes a storage drive to add on the server named by serverId: its root path and the
 * credentials used to reach it.
 */
using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.CameraInstallation {

    [DataContract]
    public class AddDriveDto : Dto {

		/// <summary>
		/// serverId goes to the Dto base. The username parameter is stored in UserName.
		/// </summary>
		public AddDriveDto(Guid serverId, string rootPath, string username, string password) : base(serverId) {
			RootPath = rootPath;
			UserName = username;
			Password = password;
		}

		[DataMember]
		public string RootPath { get; private set; }

		[DataMember]
		public string UserName { get; private set; }

		[DataMember]
		public string Password { get; private set; }
    }
}
