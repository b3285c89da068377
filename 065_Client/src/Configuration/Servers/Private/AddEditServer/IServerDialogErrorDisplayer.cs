/*
 * Declares one operation that takes an owning view model, an add or edit result code and a title
 * for showing errors.
 */
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common.ServerManagement.Dtos;

namespace Client.Configuration.Servers.Private.AddEditServer
{
    internal interface IServerDialogErrorDisplayer
    {
        void ShowMessageIfError(IViewModelBase owner, AddEditResultCodeDto result, string title);
    }
}
