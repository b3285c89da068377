/*
 * WCF service contract with one cancellable call that reports the API version as a major and minor
 * number pair.
 */
using Telvonex.PrirorioApi.Common.Versions.Dtos;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Telvonex.PrirorioApi.Common.Versions
{
    [ServiceContract]
    public interface IVersionFacade
    {
        Task<VersionDto> GetApiVersionAsync(System.Threading.CancellationToken ct);
    }
}
