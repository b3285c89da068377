/*
 * Status string with an error message that defaults to an empty string, not null, when the caller
 * omits it.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.Recordings.Dtos
{
    public class BodyWornMetadataResultDto
    {
        public BodyWornMetadataResultDto(string status, string errorMessage = "")
        {
            Status = status;
            ErrorMessage = errorMessage;
        }

        public string Status { get; }
        public string ErrorMessage { get; }
    }
}
