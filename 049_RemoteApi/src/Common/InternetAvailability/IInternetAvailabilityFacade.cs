using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Common.InternetAvailability
{
    /// <summary>
    /// Whether a server is connected to the internet.
    /// </summary>
    [ServiceContract]
    public interface IInternetAvailabilityFacade
    {
        Task<bool> GetIsConnectedToInternetAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        /// Makes the server check its internet connection now; the outcome comes as an
        /// <see cref="InternetAvailabilityUpdatedEventArgs"/> event.
        /// </summary>
        Task CheckInternetConnectionAsync(ServerIdDto serverId, CancellationToken ct);
    }
}
