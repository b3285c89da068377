/*
 * Carries map image data as a string together with its MIME type, both fixed at construction.
 */
namespace ExternalApi.AcsApi.Services.Views.Dtos
{
    public class GetMapImageResponseDto
    {
        public GetMapImageResponseDto(string imageData, string imageMimeType)
        {
            ImageData = imageData;
            ImageMimeType = imageMimeType;
        }

        public string ImageData { get; }
        public string ImageMimeType { get; }
    }

}
