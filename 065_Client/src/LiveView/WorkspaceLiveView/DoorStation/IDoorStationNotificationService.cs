namespace Client.LiveView.WorkspaceLiveView.DoorStation
{
    using System;

    using WindowsClientApi.Common;

    /// <summary>
    /// What callers use of <see cref="Private.DoorStationNotificationService"/>: the door stations' call state.
    /// </summary>
    public interface IDoorStationNotificationService
    {
        event EventHandler<DoorStationEventArgs> Calling, Idle, Active, Canceled;

        bool IsDoorStationCalling(IdDto cameraId);

        void CancelIncomingCall(IdDto cameraId);
    }
}
