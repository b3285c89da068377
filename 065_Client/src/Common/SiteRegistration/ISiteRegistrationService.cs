using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Threading;
using WindowsClientApi.Common.SiteRegistration.Dtos;

namespace Client.Common.SiteRegistration
{
    /// <summary>
    /// The cloud registration of each server's site. One instance, so every screen shares one event stream.
    /// </summary>
    [SingleInstance]
    public interface ISiteRegistrationService
    {
        /// <summary>
        /// Raised for every server whose registration changed, with its new information.
        /// </summary>
        event EventHandler<EventArgs<SiteRegistrationInformationDto>> SiteRegistrationChanged;

        void Start();

        void Stop();

        Task<SiteRegistrationInformationDto> GetSiteRegistrationInformationAsync(ServerId serverId, CancellationToken ct = default);
    }
}
