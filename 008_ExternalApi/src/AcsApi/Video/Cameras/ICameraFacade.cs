using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ExternalApi.AcsApi.Common.Range.Dtos;
using ExternalApi.AcsApi.Video.Cameras.Dtos;

namespace ExternalApi.AcsApi.Video.Cameras
{
    /// <summary>
    /// Returns capabilities for the cameras that fall within the given range.
    /// </summary>
    [ServiceContract]
    public interface ICameraFacade
    {
        /// <summary>
        /// Get the camera capabilities.
        /// </summary>
        /// <param name="range">the range</param>
        /// <param name="ct">Cancellation token</param>
        Task<GetCameraCapabilitiesRspDto> GetCameraCapabilitiesAsync(RangeDto range, CancellationToken ct);
    }
}
