/*
 * Holds the user name shown by the enable confirmation dialog; the constructor sets it once
 * through the private setter, stored through the base class Get and Set under the key "UserName".
 */
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Server.RemoteAccess.Private
{
    public class EnableConfirmationDialogViewModel : DialogViewModelBase
    {
        public EnableConfirmationDialogViewModel(string userName)
        {
            UserName = userName;
        }

        public string UserName
        {
            get { return Get<string>("UserName"); }
            private set { Set(value, "UserName"); }
        }
    }
}
