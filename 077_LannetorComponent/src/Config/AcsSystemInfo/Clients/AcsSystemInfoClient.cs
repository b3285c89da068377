/*
 * Fetches the ACS server identifier by posting to SystemFacade/GetServerId through IAcsClient and
 * deserializing the reply into AcsServerIdDto.
 */
using System;
using System.Text.Json;
using Lannetor.Component.Clients.Acs;
using Lannetor.Component.Config.AcsSystemInfo.Dtos;
using Lannetor.Component.Config.AcsSystemInfo.Exceptions;
using Microsoft.Extensions.Logging;

namespace Lannetor.Component.Config.AcsSystemInfo.Clients
{
    public class AcsSystemInfoClient : IAcsSystemInfoClient
    {
        private readonly IAcsClient _acsClient;
        private readonly ILogger<AcsSystemInfoClient> _logger;
    
        public AcsSystemInfoClient(IAcsClient client, ILogger<AcsSystemInfoClient> logger)
        {
            _acsClient = client;
            _logger = logger;
        }
        
        public async Task<AcsServerIdDto> GetAcsServerId(CancellationToken ct)
        {
            try
            {
                // Request the ACS server ID
                var response = await _acsClient.SendRequestAsync(HttpMethod.Post, "SystemFacade/GetServerId", ct);
                // Deserialize the response
                return await _acsClient.DeserializeResponseAsync<AcsServerIdDto>(response, ct);
            }
            catch (Exception ex)
            {
                // Every failure, including cancellation and deserialization errors, is logged as a
                // warning and rethrown as AcsSystemInfoException. That type is a CoreException,
                // which AcsSystemInfoService catches to fall back to its cached id.
                _logger.LogWarning(ex, "Could not get the ACS server id.");
                throw new AcsSystemInfoException("Could not get the ACS server id.", ex);
            }
        }
    }
}
