using Telvonex.ClientCommunication.Servers;
using System;

namespace Client.Common.Cache.ComponentWebPages.Control
{
    /// <summary>
    /// Watches the status of components and calls back when it changes.
    /// </summary>
    public interface IComponentStatusWatcher
    {
        /// <summary>
        /// Start must be called before Watch.
        /// </summary>
        void Start(Action onComponentStatusChanged);

        /// <summary>
        /// Adds one component of one server to the watch list.
        /// </summary>
        void Watch(ServerId serverId, string componentId);

        void Stop();
    }
}
