/*
 * View model for the info dialog, holding only a bindable do-not-show-again flag stored through
 * the base class.
 */
using Telvonex.UI.Mvvm;

namespace Client.Management.SetConfiguration.Private.UI
{
    public class SetConfigurationInfoDialogViewModel : DialogViewModelBase
    {
        public bool DoNotShowAgain
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }
    }
}
