/*
 * Lists four device access states, valued 0 to 3 in declaration order.
 */
namespace Client.Management.DeviceCredentials.Shared.Wizard
{
    internal enum DeviceAccessStatus
    {
        Accessible,

        NotSupported,

        NotAccessible,

        OngoingMaintenance
    }
}
