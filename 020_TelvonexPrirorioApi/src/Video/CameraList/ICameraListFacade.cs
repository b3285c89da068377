/*
 * WCF service contract for cameras: one call returns a page of CameraDto entries for a RangeDto
 * window, the other returns the camera count, and both accept a cancellation token.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using Telvonex.PrirorioApi.Common.Range.Dtos;
using Telvonex.PrirorioApi.Video.CameraList.Dtos;

namespace Telvonex.PrirorioApi.Video.CameraList
{
    [ServiceContract]
    public interface ICameraListFacade
    {
        Task<GetCameraListRspDto> GetCameraListAsync(RangeDto range, System.Threading.CancellationToken ct);

        Task<NumberOfCamerasDto> GetNumberOfCamerasAsync(System.Threading.CancellationToken ct);
    }
}
