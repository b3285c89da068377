namespace Telvonex.MediaStreaming
{
    public static class VideoEncodingConverter
    {
        public static string ToText(VideoEncoding videoEncoding)
        {
            switch (videoEncoding)
            {
                case VideoEncoding.Jpeg:
                case VideoEncoding.JpegSnapshot:
                    return "JPEG";
                case VideoEncoding.MotionJpeg:
                    return "M-JPEG";
                case VideoEncoding.Mpeg4:
                    return "MPEG-4";
                case VideoEncoding.H264:
                    return "H.264";
                case VideoEncoding.H265:
                    return "H.265";
                case VideoEncoding.AV1:
                    return "AV1";
                default:
                    return videoEncoding.ToString();
            }
        }
    }
}
