/*
 * Immutable request for adding external data: when it occurred, its source, its data type and a
 * read-only map of string keys to string values.
 */
using System;
using System.Collections.Generic;

using Telvonex.Core;

namespace ExternalApi.AcsApi.Video.ExternalData
{
    public class AddExternalDataRequestDto
    {
        public AddExternalDataRequestDto(
            DateTime occurrenceTime,
            string source,
            string externalDataType,
            IReadOnlyDictionary<string, string> data)
        {
            OccurrenceTime = occurrenceTime;
            Source = source;
            ExternalDataType = externalDataType;
            Data = data;
        }

        public DateTime OccurrenceTime { get; }
        public string Source { get; }
        public string ExternalDataType { get; }
        public IReadOnlyDictionary<string, string> Data { get; }

        /// <summary>
        /// Builds a new instance instead of changing this one, taking each property from the
        /// matching argument's Or call with the current value as fallback. The argument named
        /// externalEventType feeds ExternalDataType, so named calls must use that name.
        /// </summary>
        public AddExternalDataRequestDto With(
            Telvonex.Core.With<DateTime> occurrenceTime = default,
            Telvonex.Core.With<string> source = default,
            Telvonex.Core.With<string> externalEventType = default,
            Telvonex.Core.With<IReadOnlyDictionary<string, string>> data = default) =>
                new AddExternalDataRequestDto(
                    occurrenceTime: occurrenceTime.Or(OccurrenceTime),
                    source: source.Or(Source),
                    externalDataType: externalEventType.Or(ExternalDataType),
                    data: data.Or(Data));
    }
}
