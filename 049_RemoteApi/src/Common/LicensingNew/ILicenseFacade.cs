using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Common.LicensingNew
{
    /// <summary>
    /// A server's license information: the license manager's address and the preallocated licenses.
    /// </summary>
    [ServiceContract]
    public interface ILicenseFacade
    {
        Task<LicenseManagerUrlDto> GetLicenseManagerUrlAsync(ServerIdDto serverId, CancellationToken ct);

        Task<PreallocatedLicenseSummaryDto> GetPreallocatedLicenseSummaryAsync(ServerIdDto serverId, CancellationToken ct);

        Task<Dtos.LicenseInformationDto> GetLicenseInformationAsync(ServerIdDto serverId, CancellationToken ct);

        Task ResyncLicenseInformationAsync(ServerIdDto serverId, CancellationToken ct);

        Task ImportLicenseFileAsync(ServerIdDto serverId, string licenseFileContents, CancellationToken ct);
    }
}
