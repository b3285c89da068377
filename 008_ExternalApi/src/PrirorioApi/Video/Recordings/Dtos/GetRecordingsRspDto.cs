/*
 * Response of GetRecordingsAsync: the recordings in the requested range plus the
 * ContainsLastRecording flag. The list reference is stored as passed.
 */
using System.Collections.Generic;

namespace ExternalApi.PrirorioApi.Video.Recordings.Dtos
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
