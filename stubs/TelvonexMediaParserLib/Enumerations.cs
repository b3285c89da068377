// Stands in for the enums of the COM type library TelvonexMediaParserLib (native media parser, not to be had).
namespace TelvonexMediaParserLib
{
    public enum AMP_VIDEO_SAMPLE_TYPE
    {
        AMPSAMPLE_VIDEO = 0,
        AMPSAMPLE_CONFIGSHORTREPLY = 1,
        AMPSAMPLE_CONFIGREPLY = 2,
    }

    public enum AMP_ERROR
    {
        AMPERR_CONNECTED = unchecked((int)0x80040401),
        AMPERR_STARTED = unchecked((int)0x80040402),
        AMPERR_CANCELLED = unchecked((int)0x80040403),
        AMPERR_NOTCONNECTED = unchecked((int)0x80040404),
        AMPERR_NOTSTARTED = unchecked((int)0x80040405),
        AMPERR_INVALIDSAFEARRAY = unchecked((int)0x80040406),
        AMPERR_PARTIALCONNECT = unchecked((int)0x80040407),
        AMPERR_CALLBACKFAILED = unchecked((int)0x80040408),
        AMPERR_GRAPHBUILDING = unchecked((int)0x80040409),
        AMPERR_D3DCREATE = unchecked((int)0x8004040A),
        AMPERR_BADPROPERTIES = unchecked((int)0x8004040B),
        AMPERR_BADCONTENTTYPE = unchecked((int)0x8004040C),
        AMPERR_CONFIGCHANGED = unchecked((int)0x8004040D),
        AMPERR_DEVICEACCESS = unchecked((int)0x8004040E),
        AMPERR_DEVICENOTFOUND = unchecked((int)0x8004040F),
        AMPERR_CONNECTIONLOST = unchecked((int)0x80040410),
        AMPERR_MJPEGFILTERNOTINSTALLED = unchecked((int)0x80040411),
        AMPERR_MJPEGFILTERTOOOLD = unchecked((int)0x80040412),
        AMPERR_NOAUDIOAVAILABLE = unchecked((int)0x80040413),
        AMPERR_NOVIDEOAVAILABLE = unchecked((int)0x80040414),
        AMPERR_RESTARTREQUIRED = unchecked((int)0x80040415),
        AMPERR_RTPFILTERNOTINSTALLED = unchecked((int)0x80040416),
        AMPERR_RTPFILTERTOOOLD = unchecked((int)0x80040417),
        AMPERR_EOF = unchecked((int)0x80040418),
        AMPERR_SERVICEUNAVAILABLE = unchecked((int)0x80040419),
        AMPERR_FAIL = unchecked((int)0x80040499),
    }
}
