/*
 * Holds the number of streams a device guarantees, both in total and for each of the H.264, MJPEG
 * and MPEG4 encodings; the constructor does not check that the per-encoding counts add up to the
 * total.
 */
namespace Telvonex.Onvif.Media
{
    public class GuaranteedStreams
    {
        public GuaranteedStreams(int totalStreams, int h264Streams, int mjpegStreams, int mpeg4Streams)
        {
            TotalStreams = totalStreams;
            H264Streams = h264Streams;
            MjpegStreams = mjpegStreams;
            Mpeg4Streams = mpeg4Streams;
        }

        public int TotalStreams { get; }

        public int H264Streams { get; }

        public int MjpegStreams { get; }

        public int Mpeg4Streams { get; }
    }
}
