/*
 * WCF service contract, marked by the ServiceContract attribute, with a single cancellable call
 * that returns the system's id and name as a SystemDto.
 */
using Telvonex.PrirorioApi.Common.ServerManagement.Dtos;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Telvonex.PrirorioApi.Common.ServerManagement
{
    [ServiceContract]
    public interface ISystemFacade
    {
        Task<SystemDto> GetSystemAsync(System.Threading.CancellationToken ct);
    }
}
