using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;

namespace Telvonex.ClientCommunication.RemoteAsync
{
    /// <summary>
    /// A facade call with a result, not yet sent: each method sends it to the servers it names.
    /// </summary>
    public interface IRemoteCall<TResult>
    {
        Task<TResult> OnServer(ServerId serverId);

        Task<TResult> OnCurrentServer();

        Task<TResult>[] OnRelevantServers();
    }
}
