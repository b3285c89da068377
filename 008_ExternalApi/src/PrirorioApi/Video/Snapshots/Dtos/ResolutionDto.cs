/*
 * Width and height integers passed as the preferred snapshot resolution. Neither value is
 * range-checked.
 */
namespace ExternalApi.PrirorioApi.Video.Snapshots.Dtos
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
