/*
 * Immutable decoder settings: the adapter to decode on, H.264 quality flags, hardware decoding
 * mode, a custom pixel-rate limit and MPEG-4 deblocking. No argument is checked, so
 * decoderDeviceInformation may be null.
 */
using Telvonex.MediaEngine.Services.DisplayAdapter;
using Telvonex.MediaEngine.Streaming.Data;

namespace Telvonex.MediaEngine.Streaming
{
    public class DecoderConfiguration
    {
        public DecoderConfiguration(DisplayAdapterInformation decoderDeviceInformation, H264QualityMode h264QualityMode, HardwareDecodingMode hardwareDecodingMode, long customHardwareDecoderPixelRateLimit, bool mpeg4Deblocking)
        {
            DecoderDeviceInformation = decoderDeviceInformation;
            H264QualityMode = h264QualityMode;
            HardwareDecodingMode = hardwareDecodingMode;
            // Stored whatever the hardware decoding mode is. The constructor does not tie it to
            // HardwareDecodingMode.Custom.
            CustomHardwareDecoderPixelRateLimit = customHardwareDecoderPixelRateLimit;
            Mpeg4Deblocking = mpeg4Deblocking;
        }

        public DisplayAdapterInformation DecoderDeviceInformation { get; }
        public long CustomHardwareDecoderPixelRateLimit { get; }
        public H264QualityMode H264QualityMode { get; }
        public HardwareDecodingMode HardwareDecodingMode { get; }
        public bool Mpeg4Deblocking { get; }
    }
}
