/*
 * URI schemes for RTSP addresses: rtsp and rtspu.
 */
namespace MediaServer.Rtsp
{
    public enum RtspUriScheme
    {
        Rtsp,
        Rtspu
    }
}
