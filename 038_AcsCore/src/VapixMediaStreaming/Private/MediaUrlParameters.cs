/*
 * Holds the fixed query-parameter names and values that VapixRtspUrlBuilder writes into
 * telvonex-media RTSP URLs. UrlQueryParts pairs each name with a value as name=value.
 */
namespace AcsCore.VapixMediaStreaming.Private
{
    /// <summary>
    /// URL query parameters for Media Vapix v.2 RTSP URL
    /// </summary>
    internal static class MediaUrlParameters
    {
        /// <summary>
        /// These names are used as query keys. The builder writes the "video" key for a missing
        /// video configuration as a literal instead of taking it from here.
        /// </summary>
        public static readonly string CameraParameter = "camera";
        public static readonly string FrameRateParameter = "fps";
        public static readonly string ResolutionParameter = "resolution";
        public static readonly string CompressionParameter = "compression";
        public static readonly string RotationParameter = "rotation";
        public static readonly string VideoCodecParameter = "videocodec";
        public static readonly string StreamProfileParameter = "streamprofile";

        /// <summary>
        /// Codec values go out under the videocodec key. JpegSnapshot maps to "jpeg", and MJPEG
        /// itself is never written.
        /// </summary>
        public static readonly string MjpegVideoCodec = "jpeg";
        public static readonly string Mpeg4VideoCodec = "mpeg4";
        public static readonly string H264VideoCodec = "h264";
        public static readonly string H265VideoCodec = "h265";
        public static readonly string Av1VideoCodec = "av1";

        public static readonly string VideoKeyFrameIntervalParameter = "videokeyframeinterval";
        public static readonly string HasAudioParameter = "audio";
        public static readonly string AudioChannelParameter = "audiochannel";
        public static readonly string AnalyticsParameter = "analytics";
        /// <summary>
        /// Box and polygon are values of the analytics key, not keys of their own.
        /// </summary>
        public static readonly string BoundingBoxValue = "box";
        public static readonly string PolygonValue = "polygon";
        public static readonly string ShowClockParameter = "clock";
        public static readonly string ShowDateParameter = "date";
        public static readonly string ShowTextParameter = "text";
        public static readonly string ShowOverlayImageParameter = "overlayimage";

        /// <summary>
        /// These values serve every on/off key: audio, video off, and the four overlay switches.
        /// </summary>
        public static readonly string DisabledValue = "0";
        public static readonly string EnabledValue = "1";
    }
}
