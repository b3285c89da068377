/*
 * WCF service contract with one cancellable asynchronous call that returns the API version as
 * major and minor integers.
 */
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ExternalApi.PrirorioApi.Common.Versions.Dtos;

namespace ExternalApi.PrirorioApi.Common.Versions
{
    [ServiceContract]
    public interface IVersionFacade
    {
        Task<VersionDto> GetApiVersionAsync(CancellationToken ct);
    }
}
