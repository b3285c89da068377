/*
 * Supplies the warranty info dialog with localized texts, fixed link labels and the commands its
 * buttons bind to. Sign in and Cancel close the dialog by passing true and false to the base
 * class's DialogResultCommand. The check box and link commands are assigned from outside by the
 * dialog service.
 */
using Telvonex.UI.Mvvm;
using Client.Properties;
using System.Windows.Input;

namespace Client.Management.DeviceWarranty.Private.UI
{
    internal class LoginInfoDialogViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Display text for the links; the addresses actually opened are supplied by the dialog
        /// service.
        /// </summary>
        private const string TelvonexDeviceWarrantyWebLinkLabelText = "www.devicevendor.example/support/warranty-and-rma/warranty";
        private const string NotSupportedDevicesWebLinkLabelText = "www.devicevendor.example/support/my-inventory";

        public LoginInfoDialogViewModel()
        {
            CancelCommand = new RelayCommand(OnCancel);
            SignInCommand = new RelayCommand(OnSignIn);
        }

        public string Title => Resources.DeviceWarrantyInfoPopupWindow_Title;

        public string BodyTextParagraph1 => Resources.DeviceWarrantyInfoPopupWindow_BodyTextParagraph1;

        public string BodyTextParagraph2 => Resources.DeviceWarrantyInfoPopupWindow_BodyTextParagraph2;

        public string DoNotShowAgainText => Resources.DeviceWarrantyInfoPopupWindow_DoNotShowAgainText;

        public string CancelButtonLabel => Resources.DeviceWarrantyInfoPopupWindow_CancelButtonLabel;

        public string SignInButtonLabel => Resources.DeviceWarrantyInfoPopupWindow_SignInButtonLabel;

        public string TelvonexDeviceWarrantyWebLinkPrecedingText => Resources.DeviceWarrantyInfoPopupWindow_WarrantyLinkPrecedingText;

        public string TelvonexDeviceWarrantyWebLinkLabel => TelvonexDeviceWarrantyWebLinkLabelText;

        public string NotSupportedDevicesWebLinkPrecedingText => Resources.DeviceWarrantyInfoPopupWindow_NotSupportedDevicesLinkPrecedingText;

        public string NotSupportedDevicesWebLinkLabel => NotSupportedDevicesWebLinkLabelText;

        public ICommand CancelCommand { get; set; }

        public ICommand SignInCommand { get; set; }

        public ICommand DoNotShowAgainCommand { get; set; }

        public ICommand TelvonexDeviceWarrantyWebLinkCommand { get; set; }

        public ICommand NotSupportedDevicesWebLinkCommand { get; set; }

        /// <summary>
        /// Bound to the check box; the service seeds it from settings and reads it back when
        /// DoNotShowAgainCommand runs.
        /// </summary>
        public bool DoNotShowAgain { get; set; }

        private void OnCancel()
        {
            DialogResultCommand.Execute(false);
        }

        private void OnSignIn()
        {
            // Passes true to the base class's dialog result command; the service counts only a
            // true dialog result as acceptance.
            DialogResultCommand.Execute(true);
        }
    }
}
