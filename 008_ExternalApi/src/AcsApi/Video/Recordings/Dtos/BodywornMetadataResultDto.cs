/*
 * Status of a bodyworn metadata operation as a string; the error message defaults to empty.
 */
namespace ExternalApi.AcsApi.Video.Recordings.Dtos
{
    public class BodywornMetadataResultDto
    {
        public BodywornMetadataResultDto(string status, string errorMessage = "")
        {
            Status = status;
            ErrorMessage = errorMessage;
        }

        public string Status { get; }
        public string ErrorMessage { get; }
    }
}
