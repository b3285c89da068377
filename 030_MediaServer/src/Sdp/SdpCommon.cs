/*
 * Enumerations for SDP fields: network and address types, media kinds, transport protocols and
 * bandwidth modifiers.
 */
namespace MediaServer.Sdp
{
    public enum NetworkType
    {
        Internet,
    }
    public enum AddressType
    {
        IP4,
        IP6,
    }
    public enum MediaType
    {
        Audio,
        Video,
        Text,
        Application,
        Message,
    }
    public enum TransportProtocolType
    {
        Udp,
        RtpAvp,
        RtpSAvp,
    }

    public enum BandwidthType
    {
        CT,
        AS,
    }
}
