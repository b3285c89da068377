namespace Telvonex.MediaStreaming
{
    public class VideoInformation
    {
        public VideoInformation(VideoEncoding videoEncoding, Resolution resolution, double? frameRate, AspectRatio pictureAspectRatio, byte[] codecData)
        {
            this.VideoEncoding = videoEncoding;
            this.Resolution = resolution;
            this.FrameRate = frameRate;
            this.PictureAspectRatio = pictureAspectRatio ?? new AspectRatio(resolution.Width, resolution.Height);
            this.CodecData = codecData ?? new byte[0];
        }

        public VideoEncoding VideoEncoding { get; }

        public Resolution Resolution { get; }

        public double? FrameRate { get; }

        public AspectRatio PictureAspectRatio { get; }

        /// <summary>
        /// Decoder set-up bytes (H.264/H.265 parameter sets, MPEG-4 VOL header), empty when none.
        /// </summary>
        public byte[] CodecData { get; }

        public override string ToString() => $"{this.VideoEncoding} {this.Resolution} {this.FrameRate?.ToString(System.Globalization.CultureInfo.InvariantCulture) ?? "-"} fps";
    }
}
