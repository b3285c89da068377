/*
 * One page of recordings plus a flag telling whether that page includes the last recording.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Video.Recordings.Dtos
{
    public class GetRecordingsRspDto
    {
        public GetRecordingsRspDto(IList<RecordingDto> recordings, bool containsLastRecording)
        {
            Recordings = recordings;
            ContainsLastRecording = containsLastRecording;
        }

        public IList<RecordingDto> Recordings { get; }
        public bool ContainsLastRecording { get; }
    }
}
