using System;
using Telvonex.ClientCommunication.Servers;

namespace Client.Views.Tab
{
    /// <summary>
    /// Contains all the information needed for the event when a Live View action has stopped.  
    /// </summary>
    public class LiveViewActionStoppedEventArgs : EventArgs
    {
        /// <summary>
        /// The action id and server id together identify the stopped action. Both are stored
        /// unchecked.
        /// </summary>
        public LiveViewActionStoppedEventArgs(string liveViewActionId, ServerId serverId)
        {
            ActionId = liveViewActionId;
            ServerId = serverId;
        }

        public string ActionId { get; }

        public ServerId ServerId { get; }
    }
}
