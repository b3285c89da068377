/*
 * One page of recorded events, plus a flag telling whether the last recorded event is included in
 * it.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;

namespace ExternalApi.AcsApi.VideoSourceHandling.Events.Dtos
{
    public class GetRecordedEventsResponseDto
    {
        public GetRecordedEventsResponseDto(IList<RecordedEventDto> recordedEvents, bool containsLastRecordedEvent)
        {
            // A null list is rejected here, while an empty list is still accepted, so
            // RecordedEvents can be iterated without a null check.
            Parameter.RequiresNotNull(recordedEvents);

            RecordedEvents = recordedEvents;
            ContainsLastRecordedEvent = containsLastRecordedEvent;
        }

        public IList<RecordedEventDto> RecordedEvents { get; }
        public bool ContainsLastRecordedEvent { get; }
    }
}
