/*
 * Tracks door-station calls per camera id and raises Calling, Idle, Active and Canceled events
 * with DoorStationEventArgs. Its queries report whether a camera is calling and whether its call
 * was initiated or accepted. TryGetCallId returns a bool and passes the call id through an out
 * parameter.
 */
using System;
using WindowsClientApi.Common;

namespace Client.Views.Cameras.DoorStation
{
    public interface IDoorStationNotificationService
    {
        event EventHandler<DoorStationEventArgs> Calling;

        event EventHandler<DoorStationEventArgs> Idle;

        event EventHandler<DoorStationEventArgs> Active;

        event EventHandler<DoorStationEventArgs> Canceled;

        bool IsDoorStationCalling(IdDto cameraId);

        void IgnoreIncomingCall(IdDto cameraId, string callId);

        void AcceptCall(IdDto camera);

        bool IsCallAccepted(IdDto camera);

        bool IsCallInitiated(IdDto camera);

        bool TryGetCallId(IdDto cameraId, out string callId);
    }
}
