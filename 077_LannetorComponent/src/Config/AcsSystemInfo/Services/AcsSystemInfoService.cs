/*
 * Caches the ACS server id after the first successful lookup and copies it into the telemetry
 * service on every successful call.
 */
using Lannetor.Component.Config.AcsSystemInfo.Clients;
using Lannetor.Component.Telemetry;

namespace Lannetor.Component.Config.AcsSystemInfo.Services
{
    public class AcsSystemInfoService : IAcsSystemInfoService
    {
        private readonly ITelemetryService _telemetryService;
        private readonly IAcsSystemInfoClient _client;
        
        private string? serverId;
        
        public AcsSystemInfoService(ITelemetryService telemetryService,
                                    IAcsSystemInfoClient client)
        {
            _telemetryService = telemetryService;
            _client = client;
        }
        
        public async Task<string> GetServerIdAsync(CancellationToken ct)
        {
            try
            {
                // Only a null cache triggers a lookup, so a reply whose Id is null leaves the
                // cache empty and the next call asks again.
                if (serverId == null)
                {
                    var serverIdDto = await _client.GetAcsServerId(ct);
                    serverId = serverIdDto.Id;
                }
                
                _telemetryService.AcsServerId = serverId;
                return serverId;
            
            }
            catch (Core.Shared.Exceptions.CoreException)
            {
                // On a CoreException the last cached value is returned and telemetry is left
                // unchanged; with no earlier success that value is null.
                return serverId!;
            }
        }
    }
}
