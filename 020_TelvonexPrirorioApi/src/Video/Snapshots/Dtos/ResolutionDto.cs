/*
 * Integer width and height sent as the preferred snapshot resolution; the values are stored
 * unchecked, so zero or negative numbers pass through.
 */
namespace Telvonex.PrirorioApi.Video.Snapshots.Dtos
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
