/*
 * Immutable result of GetRecordingsAsync: a list of RecordingDto kept as the caller's own list
 * instance, plus a boolean flag that mirrors ContainsLastCamera in the camera list reply.
 */
using System.Collections.Generic;

namespace Telvonex.PrirorioApi.Video.Recordings.Dtos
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
