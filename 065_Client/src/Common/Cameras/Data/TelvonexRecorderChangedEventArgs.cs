/*
 * Carries a recorder's state to event handlers: its cameras, network status, disk availability and
 * maintenance flag, all fixed at construction. The camera list is stored as passed, not copied.
 */
using System;
using System.Collections.Generic;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Common.Cameras.Data
{
    public class TelvonexRecorderChangedEventArgs : EventArgs
    {
        public TelvonexRecorderChangedEventArgs(IList<CameraModel> cameras, NetworkStatus networkStatus, bool isDiskAvailable, bool isInMaintenanceMode)
        {
            Cameras = cameras;
            NetworkStatus = networkStatus;
            IsDiskAvailable = isDiskAvailable;
            IsInMaintenanceMode = isInMaintenanceMode;
        }

        public IList<CameraModel> Cameras { get; }
        public NetworkStatus NetworkStatus { get; }
        public bool IsDiskAvailable { get; }
        public bool IsInMaintenanceMode { get; }
    }
}
