/*
 * One page of recorded media; a null list is refused by Parameter.RequiresNotNull, and the
 * incoming recording flag is stored as ContainsLastResult.
 */
using Telvonex.Core.Contracts;

using System.Collections.Generic;

namespace ExternalApi.AcsApi.Video.Recordings.Dtos
{
    public class GetRecordedMediaRspDto
    {
        public GetRecordedMediaRspDto(IList<RecordedMediaDto> recordedMedia, bool containsLastRecording)
        {
            Parameter.RequiresNotNull(recordedMedia);

            RecordedMedia = recordedMedia;
            ContainsLastResult = containsLastRecording;
        }

        public IList<RecordedMediaDto> RecordedMedia { get; }
        public bool ContainsLastResult { get; }
    }
}
