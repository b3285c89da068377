/*
 * Resource payload returned as a MIME type together with the data as a string, both stored as
 * passed.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.ExternalData.List.Dtos.GetExternalData
{
    public class GetExternalDataResourceResponseDto
    {
        public GetExternalDataResourceResponseDto(string mimeType, string data)
        {
            MimeType = mimeType;
            Data = data;
        }

        public string MimeType { get; }
        public string Data { get; }
    }
}
