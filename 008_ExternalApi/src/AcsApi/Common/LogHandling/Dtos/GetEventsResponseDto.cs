/*
 * Bundles a batch of event log entries with a flag marking whether it includes the last result;
 * both are fixed at construction.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;

namespace ExternalApi.AcsApi.Common.LogHandling.Dtos
{
    public class GetEventsResponseDto
    {
        public GetEventsResponseDto(IList<EventLogEntryDto> events, bool containsLastResult)
        {
            Parameter.RequiresNotNull(events);

            this.Events = events;

            this.ContainsLastResult = containsLastResult;
        }

        public IList<EventLogEntryDto> Events { get; }

        public bool ContainsLastResult { get; }
    }
}
