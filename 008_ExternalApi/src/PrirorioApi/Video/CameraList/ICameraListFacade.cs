/*
 * WCF service contract for reading cameras. GetCameraListAsync returns the slice chosen by a
 * RangeDto, and GetNumberOfCamerasAsync returns a total count.
 */
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using ExternalApi.PrirorioApi.Common.Range.Dtos;
using ExternalApi.PrirorioApi.Video.CameraList.Dtos;

namespace ExternalApi.PrirorioApi.Video.CameraList
{
    [ServiceContract]
    public interface ICameraListFacade
    {
        Task<GetCameraListRspDto> GetCameraListAsync(RangeDto range, CancellationToken ct);
        Task<NumberOfCamerasDto> GetNumberOfCamerasAsync(CancellationToken ct);
    }
}
