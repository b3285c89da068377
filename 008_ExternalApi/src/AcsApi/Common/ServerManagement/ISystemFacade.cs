/*
 * Service contract with one cancellable call that returns the system's id, name, version and
 * hardware.
 */
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ExternalApi.AcsApi.Common.ServerManagement.Dtos;

namespace ExternalApi.AcsApi.Common.ServerManagement
{
    [ServiceContract]
    public interface ISystemFacade
    {
        Task<SystemDto> GetSystemAsync(CancellationToken ct);
    }
}
