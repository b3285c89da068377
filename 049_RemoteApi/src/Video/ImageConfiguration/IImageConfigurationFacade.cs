using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.ImageConfiguration
{
    /// <summary>
    /// Reads and writes a camera's image settings.
    /// </summary>
    [ServiceContract]
    public interface IImageConfigurationFacade
    {
        /// <summary>
        /// Gets the image configuration.
        /// </summary>
        /// <param name="cameraId">The camera id.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>The image configuration.</returns>
        Task<ImageConfigurationDto> GetImageConfigurationAsync(IdDto cameraId, CancellationToken ct);

        /// <summary>
        /// Sets the image configuration.
        /// </summary>
        /// <param name="cameraId">The camera id.</param>
        /// <param name="imageConfiguration">The configuration.</param>
        /// <param name="ct">The cancellation token.</param>
        Task SetImageConfigurationAsync(IdDto cameraId, ImageConfigurationDto imageConfiguration, CancellationToken ct);
    }
}
