using ExternalApi.TelvonexConnectApi.Common.ServerMangement.Dtos;
using System.ServiceModel;
using System.Threading.Tasks;

namespace ExternalApi.TelvonexConnectApi.Common.ServerMangement
{
    /// <summary>
    /// Status and information calls take no cancellation token.
    /// </summary>
    [ServiceContract]
    public interface ISystemFacade
    {
        /// <summary>
        /// Gets the system status
        /// </summary>
        Task<SystemStatusDto> GetSystemStatusAsync();

        /// <summary>
        /// Gets the system information
        /// </summary>
        Task<SystemInfoDto> GetSystemInfoAsync();
    }
}
