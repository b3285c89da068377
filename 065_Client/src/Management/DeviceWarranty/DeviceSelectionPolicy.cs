/*
 * Lists four device selection policies, valued 0 to 3 in declaration order.
 */
namespace Client.Management.DeviceWarranty
{
    public enum DeviceSelectionPolicy
    {
        LoginOnly,

        PendingOnly,

        NeverSynchronizedAndPending,

        All
    }
}
