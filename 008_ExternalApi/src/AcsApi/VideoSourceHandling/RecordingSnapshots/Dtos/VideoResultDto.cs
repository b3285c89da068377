/*
 * One video result in which ContentType and Data may be null, while StartTime is declared
 * non-nullable. Values are stored as passed.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.RecordingSnapshots.Dtos
{
    public class VideoResultDto
    {
        public VideoResultDto(string? contentType, byte[]? data, string startTime)
        {
            ContentType = contentType;
            Data = data;
            StartTime = startTime;
        }

        public string? ContentType { get; }
        public string StartTime { get; }

        public byte[]? Data { get; }
    }
}
