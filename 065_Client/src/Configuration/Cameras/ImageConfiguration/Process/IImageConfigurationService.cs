using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Cameras.ImageConfiguration.Data;
using JetBrains.Annotations;
using System.Threading;
using System.Threading.Tasks;

namespace Client.Configuration.Cameras.ImageConfiguration.Process
{
    /// <summary>
    /// Reads and writes a camera's image configuration on its server.
    /// </summary>
    public interface IImageConfigurationService
    {
        /// <summary>
        /// Retrieve image configuration for a camera.
        /// </summary>
        /// <param name="serverId">Server id.</param>
        /// <param name="cameraId">Camera id.</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Image configuration, or null if the image configuration couldn't be retrieved for this camera.</returns>
        [ItemCanBeNull]
        Task<ImageConfigurationModel?> GetImageConfigurationAsync(ServerId serverId, int cameraId, CancellationToken ct);

        /// <summary>
        /// Set image configuration.
        /// </summary>
        /// <param name="serverId">Server id.</param>
        /// <param name="cameraId">Camera id.</param>
        /// <param name="imageConfiguration">Image configuration, must not be null.</param>
        /// <param name="isReverting">Image configuration to revert or apply. Revert to previous image configuration - will not dismiss confirmation dialog on failure.</param>
        /// <param name="ct">Cancellation token.</param>
        Task SetImageConfigurationAsync(ServerId serverId, int cameraId, ImageConfigurationModel imageConfiguration, bool isReverting, CancellationToken ct);
    }
}
