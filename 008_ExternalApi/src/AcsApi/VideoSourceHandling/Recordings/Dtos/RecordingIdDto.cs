/*
 * Wraps a single recording id string without validation.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.Recordings.Dtos
{
    public class RecordingIdDto
    {
        public RecordingIdDto(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }
}
