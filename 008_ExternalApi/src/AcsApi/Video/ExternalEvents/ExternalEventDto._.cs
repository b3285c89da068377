/*
 * Immutable record of one external event, as passed to AddExternalEventAsync: when it occurred,
 * its source, its type, and a read-only map of extra string data. All four values are set once in
 * the constructor, and copies are made through With instead of by changing the object.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core;

namespace ExternalApi.AcsApi.Video.ExternalEvents {
    public class ExternalEventDto {
        public ExternalEventDto(DateTime occurrenceTime, string source, string externalEventType, IReadOnlyDictionary<string, string> data) {
            OccurrenceTime = occurrenceTime;
            Source = source;
            ExternalEventType = externalEventType;
            Data = data;
        }

        public DateTime OccurrenceTime { get; }

        public string Source { get; }

        public string ExternalEventType { get; }

        public IReadOnlyDictionary<string, string> Data { get; }


        /// <summary>
        /// Builds a new event and leaves this one unchanged; each argument's Or receives the
        /// current property as its fallback.
        /// </summary>
        public ExternalEventDto With(With<DateTime> occurrenceTime = default, With<string> source = default, With<string> externalEventType = default, With<IReadOnlyDictionary<string, string>> data = default) => new ExternalEventDto(
                occurrenceTime.Or(OccurrenceTime),
                source.Or(Source),
                externalEventType.Or(ExternalEventType),
                data.Or(Data));
    }
}
