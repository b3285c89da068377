/*
 * Declares an asynchronous contract for reading a device's video source configurations and their
 * options, writing one configuration back by its identifier, and querying service capabilities.
 * Each of these four signatures also appears unchanged in IOnvifMediaService.
 */
using Telvonex.Onvif.Api;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Onvif.Media
{
    public interface IOnvifMedia2Service
    {
        Task<IReadOnlyList<VideoSourceConfiguration>> GetVideoSourceConfigurationsAsync(OnvifDevice device, CancellationToken ct);


        Task<VideoSourceConfigurationOptions> GetVideoSourceConfigurationOptionsAsync(OnvifDevice device, VideoSourceConfigurationId configurationId, CancellationToken ct);

        /// <summary>
        /// The target configuration is named by the separate id argument, not taken from the
        /// configuration object.
        /// </summary>
        Task SetVideoSourceConfigurationAsync(OnvifDevice device, VideoSourceConfigurationId id, VideoSourceConfiguration configuration, CancellationToken ct);

        Task<ServiceCapabilities> GetServiceCapabilitiesAsync(OnvifDevice device, CancellationToken ct);
    }
}
