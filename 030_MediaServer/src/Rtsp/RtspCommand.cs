namespace MediaServer.Rtsp
{
    /// <summary>
    /// An RTSP request or response: a start line, headers and (responses) an SDP body.
    /// </summary>
    public abstract class RtspCommand : RtspPacket
    {
        private readonly RtspHeaderCollection headers = new RtspHeaderCollection();

        public RtspHeaderCollection Headers
        {
            get { return this.headers; }
        }
    }
}
