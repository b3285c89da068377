using System;
using System.ServiceModel.Dispatcher;

namespace Telvonex.ClientCommunication.Connection.Private
{
    /// <summary>
    /// Interface for monitoring a connected client session.
    /// </summary>
    internal interface ISessionFaultMonitor : IClientMessageInspector
    {
        /// <summary>
        /// Notifies system that the current session has faulted.
        /// </summary>
        event EventHandler<EventArgs> SessionFaulted;
    }
}
