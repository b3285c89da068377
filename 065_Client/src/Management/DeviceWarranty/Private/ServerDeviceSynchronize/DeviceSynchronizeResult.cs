/*
 * Lists four synchronization outcomes, valued 0 to 3 in declaration order.
 */
namespace Client.Management.DeviceWarranty.Private.ServerDeviceSynchronize
{
    public enum DeviceSynchronizeResult
    {
        Success,

        InvalidAccessToken,

        CouldNotReachServerOrOtherError,

        Canceled
    }
}
