/*
 * Server event reporting the maintenance status of one camera, named by its database id; the
 * constructor fixes both values behind private setters.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;

namespace WindowsClientApi.Video.Cameras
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
