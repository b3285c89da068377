namespace WindowsClientApi.Video.Recording
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using WindowsClientApi.Common;
    using WindowsClientApi.DeviceHandling.Devices;

    /// <summary>
    /// A Telvonex recorder's state changed (network, disk, maintenance); the cameras it records are listed.
    /// </summary>
    [DataContract]
    public class TelvonexRecorderEventArgs : ServerEventArgs
    {
        public TelvonexRecorderEventArgs(IReadOnlyList<RecorderCameraIdDto> cameraIds, NetworkStatus networkStatus, bool isDiskAvailable, bool isInMaintenanceMode)
        {
            CameraIds = cameraIds;
            NetworkStatus = networkStatus;
            IsDiskAvailable = isDiskAvailable;
            IsInMaintenanceMode = isInMaintenanceMode;
        }

        [DataMember]
        public IReadOnlyList<RecorderCameraIdDto> CameraIds { get; private set; }

        [DataMember]
        public NetworkStatus NetworkStatus { get; private set; }

        [DataMember]
        public bool IsDiskAvailable { get; private set; }

        [DataMember]
        public bool IsInMaintenanceMode { get; private set; }
    }
}
