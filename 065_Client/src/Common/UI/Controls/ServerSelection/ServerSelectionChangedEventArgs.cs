/*
 * Carries the id of the newly selected server to handlers of the selection view model's
 * ServerSelectionChanged event.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.Common.UI.Controls.ServerSelection;

public class ServerSelectionChangedEventArgs : EventArgs
{
    public ServerSelectionChangedEventArgs(ServerId selectedServerId)
    {
        SelectedServerId = selectedServerId;
    }

    public ServerId SelectedServerId { get; private set; }
}
