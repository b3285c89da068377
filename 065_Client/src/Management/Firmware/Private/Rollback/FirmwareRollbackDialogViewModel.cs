/*
 * Dialog view model that exposes the user's do-not-show-again choice as a property stored through
 * the base class.
 */
using Telvonex.UI.Mvvm;

namespace Client.Management.Firmware.Private.Rollback
{
    internal class FirmwareRollbackDialogViewModel : DialogViewModelBase
    {
        public bool DoNotShowAgain
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }
    }
}
