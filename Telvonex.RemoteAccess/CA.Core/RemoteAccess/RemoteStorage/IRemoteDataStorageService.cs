using System.Threading;
using System.Threading.Tasks;
using Telvonex.Web.OAuth;

namespace CA.Core.RemoteAccess.RemoteStorage
{
    /// <summary>
    /// Reads the client data the remote storage holds for an account.
    /// </summary>
    public interface IRemoteDataStorageService
    {
        /// <exception cref="RemoteStorageException">The storage could not be read.</exception>
        Task<ClientData> GetClientDataAsync(TokenCredentials tokenCredentials, CancellationToken ct);
    }
}
