/*
 * Bundles the decoder settings for one stream: the display adapter that decodes, the H.264 quality
 * mode, the hardware decoding choice, a bitrate limit for the hardware decoder and the MPEG-4
 * deblocking switch. Every value is stored once in the constructor exactly as given, with no null
 * or range check, and exposed through get-only properties.
 */
using Telvonex.MediaEngine.Services.DisplayAdapter;
using Telvonex.MediaEngine.Streaming.Data;

namespace Telvonex.MediaEngine.Streaming
{
public class DecoderConfiguration
{
    public DecoderConfiguration(
            DisplayAdapterInformation decoderDeviceInformation,
            H264QualityMode h264QualityMode,
            HardwareDecodingMode hardwareDecodingMode,
            long hardwareDecoderBitrateLimit,
            bool mpeg4Deblocking)
    {
        DecoderDeviceInformation = decoderDeviceInformation;
        H264QualityMode = h264QualityMode;
        HardwareDecodingMode = hardwareDecodingMode;
        HardwareDecoderBitrateLimit = hardwareDecoderBitrateLimit;
        Mpeg4Deblocking = mpeg4Deblocking;
    }

    public DisplayAdapterInformation DecoderDeviceInformation { get; }
    public long HardwareDecoderBitrateLimit { get; }
    public H264QualityMode H264QualityMode { get; }
    public HardwareDecodingMode HardwareDecodingMode { get; }
    public bool Mpeg4Deblocking { get; }
}
}
