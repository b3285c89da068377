using Telvonex.ClientCommunication.Connection;

namespace Telvonex.ClientCommunication
{
    /// <summary>
    /// Base of the client services that build tasks against one server.
    /// </summary>
    public abstract class ServiceBase
    {
        protected ServiceBase(IRemoteServer remoteServer)
        {
            RemoteServer = remoteServer;
        }

        protected IRemoteServer RemoteServer { get; }
    }
}
