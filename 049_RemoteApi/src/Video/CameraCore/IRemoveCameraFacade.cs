/*
 * Declares a service contract that removes cameras by IdDto and returns a collection of
 * RemoveCameraResultCodeDto codes, without a cancellation token.
 */
using WindowsClientApi.Common;
using WindowsClientApi.Video.CameraCore.Dtos;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace WindowsClientApi.Video.CameraCore
{
    [ServiceContract]
    public interface IRemoveCameraFacade
    {
        Task<IReadOnlyCollection<RemoveCameraResultCodeDto>> RemoveCamerasAsync(IEnumerable<IdDto> cameraIds);
    }
}
