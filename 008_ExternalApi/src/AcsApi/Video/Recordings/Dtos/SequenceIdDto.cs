/*
 * Sequence id string with an optional error message that defaults to empty.
 */
namespace ExternalApi.AcsApi.Video.Recordings.Dtos
{
    public class SequenceIdDto
    {
        public SequenceIdDto(string id, string errorMessage = "")
        {
            Id = id;
            ErrorMessage = errorMessage;
        }

        public string Id { get; }
        public string ErrorMessage { get; }
    }
}
