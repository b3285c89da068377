/*
 * Holds a frame size in pixels, with value equality on width and height; it prints as the width,
 * an x and the height, such as 640x480.
 */
namespace Telvonex.Onvif.Media
{
    public class VideoResolution
    {
        public VideoResolution(int width, int height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Gets the width in pixels
        /// </summary>
        public int Width { get; private set; }

        /// <summary>
        /// Gets the height in pixels
        /// </summary>
        public int Height { get; private set; }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact runtime type must match, so an instance of a derived class never equals
            // this one.
            if (obj.GetType() != this.GetType()) return false;
            var other = (VideoResolution)obj;
            return Width == other.Width && Height == other.Height;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The multiply wraps on overflow; for 640x480 it gives 640*397 = 254080, and
                // 254080 XOR 480 = 254304.
                return (Width * 397) ^ Height;
            }
        }

        public override string ToString()
        {
            return $"{Width}x{Height}";
        }
    }
}
