/*
 * Immutable string id of a recording sequence, used to request playback.
 */
namespace ExternalApi.PrirorioApi.Video.Recordings.Dtos
{
    public class SequenceIdDto
    {
        public SequenceIdDto(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }
}
