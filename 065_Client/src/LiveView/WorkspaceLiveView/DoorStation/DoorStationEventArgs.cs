/*
 * Carries the camera id of the door station that an event concerns; the id is set once in the
 * constructor and is read-only to callers.
 */
namespace Client.LiveView.WorkspaceLiveView.DoorStation
{
    using System;

    using WindowsClientApi.Common;

    public class DoorStationEventArgs : EventArgs
    {
        public DoorStationEventArgs(IdDto cameraId)
        {
            this.CameraId = cameraId;
        }

        public IdDto CameraId { get; private set; }
    }
}
