/*
 * Credentials dialog contract: a read-only title, an editable user name and password, an
 * update-all-devices flag, and a read-only unencrypted-authentication flag.
 */
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Discovery.Private
{
    internal interface IEnterCredentialsDialogViewModel : IDialogViewModelBase
    {
        string Title { get; }

        string UserName { get; set; }

        string Password { get; set; }

        bool IsUpdatingAllDevices { get; set; }

        bool HasUnencryptedAuthentication { get; }
    }
}
