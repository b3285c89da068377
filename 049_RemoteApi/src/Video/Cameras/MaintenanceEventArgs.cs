using System.Runtime.Serialization;
using RemoteApi.Common;
using RemoteApi.DeviceHandling.Devices;

namespace RemoteApi.Video.Cameras
{
    [DataContract]
    public class MaintenanceEventArgs : ServerEventArgs
    {
        [DataMember]
        public int CameraDatabaseId { get; private set; }
        
        [DataMember]
        public MaintenanceStatus Status { get; private set; }

        public MaintenanceEventArgs(int cameraDatabaseId, MaintenanceStatus maintenanceStatus)
        {
            CameraDatabaseId = cameraDatabaseId;
            Status = maintenanceStatus;
        }
    }
}
