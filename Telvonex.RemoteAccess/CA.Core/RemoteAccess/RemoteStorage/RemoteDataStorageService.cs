// Stand-in for the vendor's remote storage of MyTelvonex accounts (can't be reached here): every read answers
// "no contact".
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Web;
using Telvonex.Web.OAuth;

namespace CA.Core.RemoteAccess.RemoteStorage
{
    public class RemoteDataStorageService : IRemoteDataStorageService
    {
        public Task<ClientData> GetClientDataAsync(TokenCredentials tokenCredentials, CancellationToken ct)
        {
            return Task.FromException<ClientData>(new RemoteStorageException(
                "The remote storage can't be reached.",
                new NoContactWebException("The remote storage can't be reached.")));
        }
    }
}
