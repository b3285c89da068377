/*
 * Response carrying the single IsRecording flag, set once in the constructor.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.Recordings.Dtos
{
    public class GetRecordingStatusResponseDto
    {
        public GetRecordingStatusResponseDto(bool isRecording)
        {
            IsRecording = isRecording;
        }

        public bool IsRecording { get; }
    }
}
