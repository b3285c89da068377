using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ExternalApi.AcsApi.Common.Range.Dtos;
using ExternalApi.AcsApi.Video.CameraList.Dtos;

namespace ExternalApi.AcsApi.Video.CameraList
{
    /// <summary>
    /// Pages through the full camera list. Use GetNumberOfCamerasAsync to size the paging.
    /// </summary>
    [ServiceContract]
    public interface ICameraListFacade
    {
        /// <summary>
        /// Gets a range of the camera list from the server.
        /// All available cameras are included in the list.
        /// </summary>
        /// <param name="range">the range</param>
        /// <returns>the response dto that contains a list of dtos</returns>
        /// <param name="ct">Cancellation token to cancel task</param>
        Task<GetCameraListRspDto> GetCameraListAsync(RangeDto range, CancellationToken ct);

        /// <summary>
        /// Gets the list size.
        /// </summary>
        /// <param name="ct">Cancellation token to cancel task</param>
        /// <returns>The number of cameras</returns>
        Task<NumberOfCamerasDto> GetNumberOfCamerasAsync(CancellationToken ct);
    }
}
