/*
 * Asynchronously queries the server described by a ServerData entry and returns a
 * ServerInformationResult; the token cancels the query.
 */
using System.Threading;
using System.Threading.Tasks;
using Client.Configuration.Application.Settings.Servers;

namespace Client.Configuration.Application.ServerLists.Private.ServerInfo
{
    public interface IServerInformationRetriever
    {
        Task<ServerInformationResult> GetServerInformationAsync(ServerData serverData, CancellationToken ct);
    }
}
