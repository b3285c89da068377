// Stands in for the streaming engine's DirectShow media subtypes (native, not to be had): the subtypes
// the callers name.
namespace Telvonex.MediaStreaming
{
    public enum DirectShowMediaSubtype
    {
        None,
        Null,
        MEDIASUBTYPE_TELVONEX_VIDEO_VIDEOACS,
        MEDIASUBTYPE_UYVY,
        MediaSample2,
        XmlPackets2,
    }
}
