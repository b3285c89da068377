using System;

namespace Telvonex.ClientCommunication.Servers
{
    /// <summary>
    /// The selected server changes (or changed) from <see cref="OldServerId"/> to <see cref="NewServerId"/>.
    /// </summary>
    public class SelectedServerChangedEventArgs : EventArgs
    {
        public SelectedServerChangedEventArgs(ServerId oldServerId, ServerId newServerId)
        {
            OldServerId = oldServerId;
            NewServerId = newServerId;
        }

        public ServerId OldServerId { get; }

        public ServerId NewServerId { get; }
    }
}
