namespace ExternalApi.PrirorioApi.Video.TransportProtocols.Dtos
{
    /// <summary>
    /// Numbering starts at 1, so zero is never a valid protocol.
    /// </summary>
    public enum TransportProtocolDto
    {
        /// <summary>
        ///     HTTP tunnel for the Real Time Streaming Protocol (RTSP).
        ///     The media stream data which uses Real Time Protocol (RTP) and is sent on the same TCP connection as the RTSP control commands.
        /// </summary>
        RtspOverHttp = 1
    }
}
