/*
 * Network or application protocols a media stream can be carried over.
 */
namespace MediaServer
{
    public enum TransportProtocol
    {
        Udp,
        Tcp,
        Rtsp,
        Rtsps,
        Http,
        Https

    }
}
