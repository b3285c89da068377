/*
 * Sequence id with an error message that defaults to an empty string when omitted.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.Recordings.Dtos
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
