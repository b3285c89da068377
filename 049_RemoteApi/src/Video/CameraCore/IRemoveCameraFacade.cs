using RemoteApi.Common;
using RemoteApi.Video.CameraCore.Dtos;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;

namespace RemoteApi.Video.CameraCore
{
    [ServiceContract]
    public interface IRemoveCameraFacade
    {
        /// <summary>
        /// Returns one result code for each camera passed in.
        /// </summary>
        Task<IReadOnlyCollection<RemoveCameraResultCodeDto>> RemoveCamerasAsync(IEnumerable<IdDto> cameraIds);
    }
}
