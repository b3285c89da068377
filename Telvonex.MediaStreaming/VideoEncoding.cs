namespace Telvonex.MediaStreaming
{
    public enum VideoEncoding
    {
        None = 0,
        Unknown = 1,
        Jpeg = 2,
        JpegSnapshot = 3,
        MotionJpeg = 4,
        Mjpeg = MotionJpeg,
        MJpeg = MotionJpeg,
        MJPEG = MotionJpeg,
        Mpeg4 = 5,
        H264 = 6,
        AvcVideo = H264,
        H265 = 7,
        Hevc = H265,
        AV1 = 8,
        YuvUncompressed8Bits422 = 9,
        YUY2 = YuvUncompressed8Bits422,
        YuvUncompressed8Bits420 = 10,
        RGB24 = 11,
        Uncompressed = 12,

        // The names and values the client's discovery pages use.
        Mjpg = MotionJpeg,
        Av1 = AV1,
        H264_Event = 13,
        Mjpg_Event = 14,
    }
}
