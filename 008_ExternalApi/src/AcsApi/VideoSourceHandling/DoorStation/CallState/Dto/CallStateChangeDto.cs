/*
 * Immutable record of a door station call state change: the event id, its creation time, the
 * change itself and the call it belongs to. The creation time is kept as a raw string, so no
 * parsing or time zone handling happens here.
 */
using Telvonex.Core;

namespace ExternalApi.AcsApi.VideoSourceHandling.DoorStation.CallState.Dto
{
    public class CallStateChangeDto
    {
        public CallStateChangeDto(
          string eventId,
          string creationTime,
          MobileAppDoorStationCallStateChangeDto callStateChange,
          string callId
        )
        {
            EventId = eventId;
            CreationTime = creationTime;
            CallStateChange = callStateChange;
            CallId = callId;
        }

        public string EventId { get; }
        public string CreationTime { get; }
        public MobileAppDoorStationCallStateChangeDto CallStateChange { get; }
        public string CallId { get; }
    }
}
