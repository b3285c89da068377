namespace ExternalApi.AcsApi.Video.Snapshots.Dtos
{
    /// <summary>
    /// Image size in pixels; values are stored without any range check.
    /// </summary>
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
