/*
 * Holds one event log entry as strings: a timestamp, a log type name and a key-to-value data map.
 * The constructor checks its arguments before storing them, and all properties are get-only
 * afterwards.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;

namespace ExternalApi.AcsApi.Common.LogHandling.Dtos
{
    public class EventLogEntryDto
    {
        public EventLogEntryDto(string timestamp, string eventLogType, IDictionary<string, string> data)
        {
            Parameter.RequiresNotNullOrWhiteSpace(timestamp);
            Parameter.RequiresNotNullOrWhiteSpace(eventLogType);
            Parameter.RequiresNotNull(data);

            Timestamp = timestamp;
            EventLogType = eventLogType;
            Data = data;
        }

        public string Timestamp { get; }

        public string EventLogType { get; }

        public IDictionary<string, string> Data { get; }
    }
}
