using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.SiteRegistration.Dtos;

namespace WindowsClientApi.Common.SiteRegistration
{
    /// <summary>
    /// The registration of a server's site with the cloud. Changes are announced with
    /// <see cref="SiteRegistrationChangedEventArgs"/>.
    /// </summary>
    [ServiceContract]
    public interface ISiteRegistrationFacade
    {
        Task<SiteRegistrationInformationDto> GetSiteRegistrationInformationAsync(ServerIdDto serverId, CancellationToken ct);
    }
}
