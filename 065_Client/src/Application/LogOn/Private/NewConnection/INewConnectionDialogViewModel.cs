/*
 * Dialog view model for adding a connection to the local server or to a chosen or typed remote
 * server, with an option to use saved credentials. It also exposes state for fetching remote
 * access servers and for showing a fetch error. TryGetServerDataFromDialog turns the dialog's
 * choices into ServerData.
 */
using Telvonex.UI.Mvvm;
using Client.Application.LogOn.Private.UI;
using Client.Application.ServerDiscovery;
using Client.Configuration.Application.Settings.Servers;
using System.Collections.ObjectModel;

namespace Client.Application.LogOn.Private.NewConnection;

public interface INewConnectionDialogViewModel : IDialogViewModelBase
{
    bool IsLocalServerChecked { get; }
    bool IsRemoteServerChecked { get; }
    LogOnType LogOnType { get; set; }
    RemoteServerViewModel SelectedRemoteServer { get; set; }
    string RemoteServerText { get; set; }
    ObservableCollection<RemoteServerViewModel> RemoteServers { get; }
    ServerData LocalServerData { get; set; }
    bool IsSavedCredentialsSelected { get; set; }
    string SavedCredentialsText { get; }
    bool IsRetrievingRemoteAccessServers { get; }
    string RemoteServerErrorMessage { get; }
    bool IsShowingRemoteServerError { get; }
    ServerData TryGetServerDataFromDialog();
}
