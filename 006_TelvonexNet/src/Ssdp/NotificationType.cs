/*
 * SSDP notification kinds: none, device announce, or device leave.
 */
namespace Telvonex.Net.Ssdp
{
    public enum NotificationType
    {
        None,

        Announce,

        Leave
    }
}
