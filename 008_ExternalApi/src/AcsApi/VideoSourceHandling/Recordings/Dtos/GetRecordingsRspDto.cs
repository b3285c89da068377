/*
 * List of recordings plus a ContainsLastRecording flag, both stored as passed, with the list
 * getting no null check here.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.VideoSourceHandling.Recordings.Dtos
{
    public class GetRecordingsRspDto
    {
        public GetRecordingsRspDto(IList<RecordingDto> recordings, bool containsLastRecording)
        {
            this.Recordings = recordings;
            ContainsLastRecording = containsLastRecording;
        }

        public IList<RecordingDto> Recordings { get; }
        public bool ContainsLastRecording { get; }
    }
}
