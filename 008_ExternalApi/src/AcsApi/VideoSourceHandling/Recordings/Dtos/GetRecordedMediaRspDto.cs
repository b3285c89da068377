/*
 * List of recorded media entries plus a ContainsLastResult flag.
 */
using Telvonex.Core.Contracts;
using System.Collections.Generic;

namespace ExternalApi.AcsApi.VideoSourceHandling.Recordings.Dtos
{
    public class GetRecordedMediaRspDto
    {
        public GetRecordedMediaRspDto(IList<RecordedMediaDto> recordedMedia, bool containsLastResult)
        {
            // The list is passed to Parameter.RequiresNotNull before it is stored, while the flag
            // needs no check.
            Parameter.RequiresNotNull(recordedMedia);
            RecordedMedia = recordedMedia;
            ContainsLastResult = containsLastResult;
        }

        public IList<RecordedMediaDto> RecordedMedia { get; }
        public bool ContainsLastResult { get; }
    }
}
