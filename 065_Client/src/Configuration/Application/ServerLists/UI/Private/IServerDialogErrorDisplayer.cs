/*
 * Shows a titled message for a server information result; the owner view model may be null.
 */
using Telvonex.UI.Mvvm;
using Client.Configuration.Application.ServerLists.Private.ServerInfo;

namespace Client.Configuration.Application.ServerLists.UI.Private;

internal interface IServerDialogErrorDisplayer
{
    void ShowMessage(IViewModelBase? owner, ServerInformationResult result, string title);
}
