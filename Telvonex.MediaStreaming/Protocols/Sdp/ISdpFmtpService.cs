namespace Telvonex.MediaStreaming.Protocols.Sdp
{
    /// <summary>
    /// Builds the value of an SDP a=fmtp attribute ("&lt;payload&gt; &lt;parameters&gt;") from a track's
    /// decoder set-up data.
    /// </summary>
    public interface ISdpFmtpService
    {
        string GetH264FmtpAttributeValue(uint payloadId, int packetizationMode, VideoInformation videoInformation);

        string GetH265FmtpAttributeValue(uint payloadId, VideoInformation videoInformation);

        string GetMpeg4FmtpAttributeValue(uint payloadId, VideoInformation videoInformation);

        string GetAacFmtpAttributeValue(uint payloadId, AudioInformation audioInformation);
    }
}
