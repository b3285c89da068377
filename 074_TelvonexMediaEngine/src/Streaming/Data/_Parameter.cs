/*
 * Defines enums for playback options: picture fill, H.264 decoding quality, hardware decoding
 * choice and which renderer draws video.
 */
namespace Telvonex.MediaEngine.Streaming.Data
{
public enum FillMode
{
    None,
    Uniform,
    UniformToFill
}

public enum H264QualityMode
{
    /// <summary>
    /// The values are not in ascending order; Low is zero, so it is this enum's default value.
    /// </summary>
    Dynamic = 0x00000010,
    Low = 0x00000000,
    High = 0x00000009,
    AllowFrameDropping = 0x00000100
}
public enum HardwareDecodingMode
{
    Off = 0,
    On = 1,    
    Auto = 2,
    Custom = 3
}
public enum RenderMode
{
    None,
    TelvonexVideoRenderer,
    EnhancedVideoRenderer
}
}
