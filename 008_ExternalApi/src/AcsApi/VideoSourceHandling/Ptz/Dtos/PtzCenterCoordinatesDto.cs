/*
 * Carries a point X, Y together with an image width and height. All four are plain integers stored
 * without range checks.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.Ptz.Dtos
{
    public class PtzCenterCoordinatesDto
    {
        public PtzCenterCoordinatesDto(int x, int y, int imageWidth, int imageHeight)
        {
            X = x;
            Y = y;
            ImageWidth = imageWidth;
            ImageHeight = imageHeight;
        }
        public int X { get; }
        public int Y { get; }
        public int ImageWidth { get; }
        public int ImageHeight { get; }
    }
}
