/*
 * Groups the accepted text values for codec, sample format and channel layout as compile-time
 * constants.
 */
namespace Lannetor.Component.Core.AudioSessions.Dto;

public class CodecConstants
{
    public class Codec
    {
        public const string G711_ULAW = "G711_ULAW";
    }
    public class SampleFormat
    {
        public const string S16 = "S16";
    }
    public class ChannelLayout
    {
        public const string MONO = "MONO";
    }

}
