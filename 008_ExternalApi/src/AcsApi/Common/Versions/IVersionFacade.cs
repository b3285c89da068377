/*
 * Service contract whose single cancellable operation returns the API version as a VersionDto,
 * marked for both HttpGet and HttpPost.
 */
using Telvonex.Remoting.Common;
using ExternalApi.AcsApi.Common.Versions.Dtos;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace ExternalApi.AcsApi.Common.Versions
{
    [ServiceContract]
    public interface IVersionFacade
    {
        [HttpGet]
        [HttpPost]
        Task<VersionDto> GetApiVersionAsync(CancellationToken ct);
    }
}
