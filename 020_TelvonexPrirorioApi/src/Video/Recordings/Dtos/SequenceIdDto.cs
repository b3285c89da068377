/*
 * Immutable wrapper for a recording sequence id, the value passed back to GetPlaybackStreamAsync.
 */
namespace Telvonex.PrirorioApi.Video.Recordings.Dtos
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
