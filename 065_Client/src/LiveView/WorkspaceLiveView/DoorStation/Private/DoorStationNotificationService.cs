/*
 * Turns door station state messages, received through the event messenger's SubscribeOnUIThread,
 * into .NET events keyed by camera id. It keeps a set of the camera ids whose door stations are
 * currently calling. A Calling message adds the id, Idle and Active messages remove it, and each
 * raises the matching event. CancelIncomingCall removes an id on request and raises Canceled, and
 * IsDoorStationCalling answers from the same set.
 */
namespace Client.LiveView.WorkspaceLiveView.DoorStation.Private
{
    using System;
    using System.Collections.Generic;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.ClientCommunication.Prism;

    using WindowsClientApi.Common;
    using WindowsClientApi.Services.RuleHandling.Actions;

    [SingleInstance]
    public class DoorStationNotificationService : IDoorStationNotificationService
    {
        /// <summary>
        /// Camera ids of door stations currently in the Calling state; membership relies on IdDto's
        /// equality and hash code.
        /// </summary>
        private readonly HashSet<IdDto> callingDoorStations;

        public DoorStationNotificationService(IEventMessenger eventMessenger)
        {
            this.callingDoorStations = new HashSet<IdDto>();

            eventMessenger.SubscribeOnUIThread<DoorStationStateChangedEventArgs>(this.OnDoorStationCalling);
        }

        /// <summary>
        /// Calling, Idle and Active are raised from state messages; Canceled is raised only by
        /// CancelIncomingCall.
        /// </summary>
        public event EventHandler<DoorStationEventArgs> Calling, Idle, Active, Canceled;

        public bool IsDoorStationCalling(IdDto cameraId)
        {
            return this.callingDoorStations.Contains(cameraId);
        }

        public void CancelIncomingCall(IdDto cameraId)
        {
            // Removing an id that is not in the set does nothing, but Canceled is still raised.
            this.callingDoorStations.Remove(cameraId);
            var eventArgs = new DoorStationEventArgs(cameraId);

            this.RaiseEvent(this.Canceled, eventArgs);
        }

        private void OnDoorStationCalling(DoorStationStateChangedEventArgs e)
        {
            // Logging comes first, so every message is recorded, including states the switch does
            // not recognize.
            Log.Info("State of door station with camera id {0} is {1}", e.DoorStation.CameraId.Id, e.State);

            var eventArgs = new DoorStationEventArgs(e.DoorStation.CameraId);

            switch (e.State)
            {
                case DoorStationState.Calling:
                    // A repeated Calling for the same id leaves the set unchanged but raises
                    // Calling again.
                    this.callingDoorStations.Add(e.DoorStation.CameraId);
                    this.RaiseEvent(this.Calling, eventArgs);
                    break;

                case DoorStationState.Idle:
                    // Idle and Active both end the call as far as IsDoorStationCalling is
                    // concerned.
                    this.callingDoorStations.Remove(e.DoorStation.CameraId);
                    this.RaiseEvent(this.Idle, eventArgs);
                    break;

                case DoorStationState.Active:
                    this.callingDoorStations.Remove(e.DoorStation.CameraId);
                    this.RaiseEvent(this.Active, eventArgs);
                    break;

                default:
                    // An unrecognized state changes no stored state and raises no event.
                    Asserter.Fail("Invalid door station state {0}", e.State);
                    break;
            }
        }

        /// <summary>
        /// The handler arrives as a parameter, so the null check and the call use the same delegate
        /// even if subscribers change in between.
        /// </summary>
        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
