/*
 * Contract for a preferred-server store: it exposes the current preferred id, raises a change
 * event, accepts updates and offers Start and Stop calls.
 */
using System;
using Telvonex.ClientCommunication.Servers;

namespace Client.Common.UI.Controls.ServerSelection.Private
{
    public interface IConfigServerSelectionService
    {
        ServerId PreferredServerId { get; }

        event EventHandler<SelectedServerChangedEventArgs> PreferredServerChanged;

        void UpdatePreferredServer(ServerId serverId);

        void Start();

        void Stop();
    }
}
