/*
 * Connection states of a local storage disk; Unknown is the zero default.
 */
namespace Telvonex.Net.Vapix.LocalStorage
{
    public enum LocalDiskConnectionStatus
    {
        Unknown,
        Ok,
        Connected,
        Disconnected,
        Failed
    }
}
