using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.SiteRegistration;
using WindowsClientApi.Common.SiteRegistration.Dtos;

namespace Client.Common.SiteRegistration.Private
{
    /// <summary>
    /// Asks the server for its site registration, and fetches it again when the server announces a change.
    /// </summary>
    [SingleInstance]
    public class SiteRegistrationService : ISiteRegistrationService
    {
        private readonly ISiteRegistrationFacade siteRegistrationFacade;
        private readonly IEventMessenger eventMessenger;
        private CancellationTokenSource cts;

        public SiteRegistrationService(ISiteRegistrationFacade siteRegistrationFacade, IEventMessenger eventMessenger)
        {
            this.siteRegistrationFacade = siteRegistrationFacade;
            this.eventMessenger = eventMessenger;
        }

        public event EventHandler<EventArgs<SiteRegistrationInformationDto>> SiteRegistrationChanged;

        public void Start()
        {
            cts = new CancellationTokenSource();
            eventMessenger.Subscribe<SiteRegistrationChangedEventArgs>(OnSiteRegistrationChanged);
        }

        public void Stop()
        {
            eventMessenger.Unsubscribe<SiteRegistrationChangedEventArgs>(OnSiteRegistrationChanged);
            cts?.Cancel();
            cts?.Dispose();
            cts = null;
        }

        public async Task<SiteRegistrationInformationDto> GetSiteRegistrationInformationAsync(ServerId serverId, CancellationToken ct = default)
        {
            Log.Debug($"Fetching site registration information for server {serverId}.");
            var information = await siteRegistrationFacade.GetSiteRegistrationInformationAsync((ServerIdDto)serverId, ct);
            if (information != null)
            {
                information.ServerId = (ServerIdDto)serverId;
            }

            return information;
        }

        private void OnSiteRegistrationChanged(SiteRegistrationChangedEventArgs eventArgs)
        {
            ServerId serverId = new(eventArgs.ServerId);
            var token = cts?.Token ?? CancellationToken.None;

            Task.Run(async () =>
            {
                try
                {
                    var information = await GetSiteRegistrationInformationAsync(serverId, token);
                    if (information != null)
                    {
                        SiteRegistrationChanged?.Invoke(this, new EventArgs<SiteRegistrationInformationDto>(information));
                    }
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn($"Failed to get site registration information of server {serverId}. {e}");
                }
            });
        }
    }
}
