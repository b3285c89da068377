using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;

namespace Telvonex.ClientCommunication.RemoteAsync
{
    /// <summary>
    /// A facade call without a result, not yet sent: each method sends it to the servers it names.
    /// </summary>
    public interface IRemoteCall
    {
        Task OnServer(ServerId serverId);

        Task OnCurrentServer();

        Task[] OnRelevantServers();
    }
}
