/*
 * Shows modal warning dialogs for device warranty network errors, one for sign-in failure and one
 * for update failure, each with a localized caption and body and a single OK button.
 */
using Client.Properties;
using System.Windows;

namespace Client.Management.DeviceWarranty.Private.UI
{
    internal class NetworkErrorPopup : INetworkErrorPopup
    {
        public void ShowDialogSignInFailure()
        {
            var caption = Resources.DeviceWarrantyNetworkErrorPopup_SignInFailure_Caption;
            var body = Resources.DeviceWarrantyNetworkErrorPopup_SignInFailure_Body;
            MessageBox.Show(body, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }

        public void ShowDialogUpdateFailure()
        {
            var caption = Resources.DeviceWarrantyNetworkErrorPopup_UpdateFailure_Caption;
            var body = Resources.DeviceWarrantyNetworkErrorPopup_UpdateFailure_Body;
            MessageBox.Show(body, caption, MessageBoxButton.OK, MessageBoxImage.Exclamation);
        }
    }
}
