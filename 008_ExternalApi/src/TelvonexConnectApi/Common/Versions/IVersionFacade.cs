using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ExternalApi.TelvonexConnectApi.Common.Versions.Dtos;

namespace ExternalApi.TelvonexConnectApi.Common.Versions
{
    /// <summary>
    /// Returns the API version so clients can check compatibility.
    /// </summary>
    [ServiceContract]
    public interface IVersionFacade
    {
        /// <summary>
        /// Gets the current api version.
        /// </summary>
        /// <param name="ct">Cancellation token for the service call</param>
        Task<VersionDto> GetApiVersionAsync(CancellationToken ct);
    }
}
