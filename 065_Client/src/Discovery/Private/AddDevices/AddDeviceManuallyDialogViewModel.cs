/*
 * View model for the manual add-device dialog. It exposes the typed device address and checks it
 * with a URI rule capped at 255 characters, with resource messages for invalid, too-long or
 * unsupported-scheme input.
 */
using Client.Common.UI.ValidationRules;
using Client.Properties;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;

namespace Client.Discovery.Private.AddDevices
{
    internal class AddDeviceManuallyDialogViewModel : DialogViewModelBase, IAddDeviceManuallyDialogViewModel
    {
        public AddDeviceManuallyDialogViewModel()
        {
            RegisterValidators(() => DeviceAddress, new UriValidationRule
            {
                MaximumLength = 255,
                ErrorMessage = Resources.ValidationRuleMessage_EnterValidAddress,
                TooLongUriMessage = Resources.ValidationRuleMessage_UrlIsTooLong,
                UnsupportedSchemeMessage = Resources.ValidationRuleMessage_EnterValidAddress
            });
        }

        public string DeviceAddress
        {
            get { return Get<string>(); }
            set { Set(value); }
        }
    }
}
