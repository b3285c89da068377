/*
 * One external data record returned by a query: its occurrence time as text, its source, its view
 * id and a map from field names to typed values. The map is exposed as a writable IDictionary and
 * stored as passed.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.VideoSourceHandling.ExternalData.List.Dtos.GetExternalData
{
    public class ExternalDataDto
    {
        public ExternalDataDto(
            string occurrenceTime,
            string source,
            string viewId,
            IDictionary<string, ExternalDataFieldValueDto> data)
        {
            OccurrenceTime = occurrenceTime;
            Source = source;
            ViewId = viewId;
            Data = data;
        }

        public string OccurrenceTime { get; }
        public string Source { get; }
        public string ViewId { get; }
        public IDictionary<string, ExternalDataFieldValueDto> Data { get; }
    }
}
