/*
 * Lists eight execution states, valued 0 to 7 in declaration order: Idle, then the device list,
 * popup, browser login, two token steps, synchronization and ResetPending.
 */
namespace Client.Management.DeviceWarranty.Private.StateMachine
{
    public enum ExecutionState
    {
        Idle,

        StartingAndGettingDeviceList,

        PopupWindowInfo,

        BrowserLogin,

        FetchTokensUsingAuthorizationKey,

        RefreshTokensUsingRefreshKey,

        SynchronizeDevices,

        ResetPending
    }
}
