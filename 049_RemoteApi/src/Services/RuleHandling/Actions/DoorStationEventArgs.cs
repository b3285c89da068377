using WindowsClientApi.AccessControl;
using WindowsClientApi.Common;
using System.Runtime.Serialization;
namespace WindowsClientApi.Services.RuleHandling.Actions
{
    /// <summary>
    /// Minimal product of a door station, for the client to be able to start live view behind a doorbell.
    /// </summary>
    [DataContract]
    public class DoorStationDto
    {
        /// <summary>
        /// The camera belonging to a door station
        /// </summary>
        [DataMember]
        public IdDto CameraId { get; private set; }

        /// <summary>
        /// A camera id is the only data a client needs to open live view for the door station, and
        /// it is fixed at construction.
        /// </summary>
        public DoorStationDto(IdDto cameraId)
        {
            CameraId = cameraId;
        }
    }

    /// <summary>
    /// Event arguments to hold information about changes to a door station.
    /// </summary>
    [DataContract]
    public class DoorStationStateChangedEventArgs : ServerEventArgs
    {
        /// <summary>
        /// Information about the door station
        /// </summary>
        [DataMember]
        public DoorStationDto DoorStation { get; private set; }

        /// <summary>
        /// Information about the state of the door station like if the button is pressed or not
        /// </summary>
        [DataMember]
        public DoorStationState State { get; private set; }

        public DoorStationStateChangedEventArgs(DoorStationDto doorStation, DoorStationState state)
        {
            // The station and its state are captured together, so one event describes a single
            // state change of a single station.
            DoorStation = doorStation;
            State = state;
        }
    }
}
