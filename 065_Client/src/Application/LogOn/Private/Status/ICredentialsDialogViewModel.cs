/*
 * Dialog view model that collects credentials for a server: a user name and password, or the
 * current Windows user, saved credentials, and whether to apply the choice to all servers.
 */
using Telvonex.UI.Mvvm;

namespace Client.Application.LogOn.Private.Status;

internal interface ICredentialsDialogViewModel : IDialogViewModelBase
{
    string UserName { get; set; }
    string Password { get; set; }
    bool IsCurrentWindowUserSelected { get; set; }
    bool IsSavedCredentialsSelected { get; set; }
    bool IsDoForAllServersSelected { get; set; }
}
