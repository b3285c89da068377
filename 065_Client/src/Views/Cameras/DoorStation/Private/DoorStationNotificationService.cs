using System;
using System.Collections.Generic;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using WindowsClientApi.Common;
using WindowsClientApi.Services.RuleHandling.Actions;

namespace Client.Views.Cameras.DoorStation.Private
{
    /// <summary>
    /// Follows the door stations' call state from the server's state events. A call lasts from
    /// Calling until Idle, or until it is ignored here. The state event names no call id, so the
    /// call id kept for a camera is the one the event gives (null).
    /// </summary>
    [SingleInstance]
    internal class DoorStationNotificationService : IDoorStationNotificationService
    {
        private readonly HashSet<IdDto> callingDoorStations = new HashSet<IdDto>();
        private readonly Dictionary<IdDto, string> callIds = new Dictionary<IdDto, string>();
        private readonly HashSet<IdDto> acceptedCalls = new HashSet<IdDto>();

        public DoorStationNotificationService(IEventMessenger eventMessenger)
        {
            // Handlers run on the UI thread, so the sets and the events are only touched from
            // there.
            eventMessenger.SubscribeOnUIThread<DoorStationStateChangedEventArgs>(OnDoorStationStateChanged);
        }

        public event EventHandler<DoorStationEventArgs> Calling;

        public event EventHandler<DoorStationEventArgs> Idle;

        public event EventHandler<DoorStationEventArgs> Active;

        public event EventHandler<DoorStationEventArgs> Canceled;

        public bool IsDoorStationCalling(IdDto cameraId)
        {
            return callingDoorStations.Contains(cameraId);
        }

        public void IgnoreIncomingCall(IdDto cameraId, string callId)
        {
            // An ignore for another call than the camera's current one changes nothing.
            if (!callIds.TryGetValue(cameraId, out var currentCallId) || currentCallId != callId)
            {
                return;
            }

            EndCall(cameraId);
            Canceled?.Invoke(this, new DoorStationEventArgs(cameraId, callId));
        }

        public void AcceptCall(IdDto camera)
        {
            acceptedCalls.Add(camera);
        }

        public bool IsCallAccepted(IdDto camera)
        {
            return acceptedCalls.Contains(camera);
        }

        public bool IsCallInitiated(IdDto camera)
        {
            return callIds.ContainsKey(camera);
        }

        public bool TryGetCallId(IdDto cameraId, out string callId)
        {
            return callIds.TryGetValue(cameraId, out callId);
        }

        private void OnDoorStationStateChanged(DoorStationStateChangedEventArgs e)
        {
            Log.Info("State of door station with camera id {0} is {1}", e.DoorStation.CameraId.Id, e.State);

            var cameraId = e.DoorStation.CameraId;
            string callId = null;

            switch (e.State)
            {
                case DoorStationState.Calling:
                    // A new call starts unanswered.
                    callingDoorStations.Add(cameraId);
                    callIds[cameraId] = callId;
                    acceptedCalls.Remove(cameraId);
                    Calling?.Invoke(this, new DoorStationEventArgs(cameraId, callId));
                    break;

                case DoorStationState.Idle:
                    callIds.TryGetValue(cameraId, out callId);
                    EndCall(cameraId);
                    Idle?.Invoke(this, new DoorStationEventArgs(cameraId, callId));
                    break;

                case DoorStationState.Active:
                    // An answered call counts as no longer calling, but the call goes on.
                    callIds.TryGetValue(cameraId, out callId);
                    callingDoorStations.Remove(cameraId);
                    Active?.Invoke(this, new DoorStationEventArgs(cameraId, callId));
                    break;

                default:
                    Asserter.Fail("Invalid door station state {0}", e.State);
                    break;
            }
        }

        private void EndCall(IdDto cameraId)
        {
            callingDoorStations.Remove(cameraId);
            callIds.Remove(cameraId);
            acceptedCalls.Remove(cameraId);
        }
    }
}
