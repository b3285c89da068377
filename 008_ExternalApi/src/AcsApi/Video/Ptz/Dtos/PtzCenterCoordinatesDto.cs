/*
 * A point X, Y given together with the width and height of the image it refers to, all as plain
 * ints.
 */
namespace ExternalApi.AcsApi.Video.Ptz.Dtos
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
