/*
 * View-model contract for a server picker. It holds an observable list of server view models, a
 * settable selected entry with a read-only selected id, and description text. Selection changes
 * are raised through ServerSelectionChanged. Separate control and text visibilities let a view
 * hide the picker or its text.
 */
using System.Collections.ObjectModel;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using Visibility = System.Windows.Visibility;

namespace Client.Common.UI.Controls.ServerSelection;

public interface IServerSelectionControlViewModel : IViewModelBase
{
    event EventHandler<ServerSelectionChangedEventArgs> ServerSelectionChanged;

    ObservableCollection<ServerViewModel> ServerViewModels { get; }

    ServerViewModel SelectedServerViewModel { get; set; }

    ServerId SelectedServerId { get; }

    string DescriptionText { get; }

    Visibility ControlVisibility { get; }

    Visibility TextVisibility { get; }
}
