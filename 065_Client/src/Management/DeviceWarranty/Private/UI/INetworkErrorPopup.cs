/*
 * Shows one of two dialogs, for a sign-in failure or an update failure.
 */
namespace Client.Management.DeviceWarranty.Private.UI
{
    internal interface INetworkErrorPopup
    {
        void ShowDialogSignInFailure();

        void ShowDialogUpdateFailure();
    }
}
