/*
 * Event arguments, derived from ServerEventArgs, that give a camera's network status and name the
 * camera by its database id.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;

namespace WindowsClientApi.Video.Cameras {

    [DataContract]
    public class CameraNetworkStatusEventArgs : ServerEventArgs {

	    [DataMember]
		public int CameraDatabaseId { get; private set; }
		[DataMember]
		public NetworkStatus NetworkStatus { get; private set; }

		public CameraNetworkStatusEventArgs(int cameraDatabaseId, NetworkStatus networkStatus) {
            CameraDatabaseId = cameraDatabaseId;
            NetworkStatus = networkStatus;
        }
    }
}
