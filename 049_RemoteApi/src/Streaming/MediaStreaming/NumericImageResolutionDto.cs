/*
 * A resolution given as a width and a height, compared field by field.
 */
using System.Globalization;
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    [DataContract]
    public class NumericImageResolutionDto : ImageResolutionDto
    {
        public NumericImageResolutionDto(int width, int height)
        {
            Width = width;
            Height = height;
        }

        [DataMember]
        public int Width { get; private set; }

        [DataMember]
        public int Height { get; private set; }
        
        public override string ToString()
        {
            // Width 1920 and height 1080 give "1920x1080", whatever the current culture.
            return string.Format(CultureInfo.InvariantCulture, "{0}x{1}", Width, Height);
        }

        public override bool IsIdentical(ImageResolutionDto other)
        {
            // Null or a text resolution gives false, so the private overload only ever sees a
            // non-null numeric one.
            return other is NumericImageResolutionDto && IsIdentical((NumericImageResolutionDto)other);
        }

        private bool IsIdentical(NumericImageResolutionDto other)
        {
            return Width == other.Width && Height == other.Height;
        }
    }
}
