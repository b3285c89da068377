/*
 * Exposes the credentials that the add-device service reads once the credentials dialog closes.
 */
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Discovery.Private
{
    internal interface IAddDeviceManuallyCredentialsDialogViewModel : IDialogViewModelBase
    {
        string UserName { get; set; }
        string Password { get; set; }
    }
}
