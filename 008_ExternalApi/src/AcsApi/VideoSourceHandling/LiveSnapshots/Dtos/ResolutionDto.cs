/*
 * Immutable width and height pair whose constructor stores both integers without range checks.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.LiveSnapshots.Dtos
{
    public class ResolutionDto
    {
        public ResolutionDto(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }
    }
}
