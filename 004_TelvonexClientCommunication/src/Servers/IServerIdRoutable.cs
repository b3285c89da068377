using Telvonex.Remoting.Common;

namespace Telvonex.ClientCommunication.Servers
{
    /// <summary>
    /// Be able to get the remote endpoint of a service from the server
    /// </summary>
    internal interface IServerIdRoutable
    {
        /// <summary>
        /// The remote uri of the service of interest
        /// </summary>
        RemoteUri GetRemoteUri(ServerId serverId);
    }
}
