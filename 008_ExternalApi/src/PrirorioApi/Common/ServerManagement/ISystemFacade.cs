/*
 * WCF service contract with a single cancellable asynchronous call that returns the system's id
 * and name as a SystemDto.
 */
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ExternalApi.PrirorioApi.Common.ServerManagement.Dtos;

namespace ExternalApi.PrirorioApi.Common.ServerManagement
{
    [ServiceContract]
    public interface ISystemFacade
    {
        Task<SystemDto> GetSystemAsync(CancellationToken ct);
    }
}
