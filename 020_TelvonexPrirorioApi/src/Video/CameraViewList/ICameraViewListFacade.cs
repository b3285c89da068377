/*
 * Declares one asynchronous query that returns views and cameras for a view id, with each list
 * bounded by its own window.
 */
using Telvonex.PrirorioApi.Video.CameraViewList.Dtos;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.PrirorioApi.Video.CameraViewList
{
    public interface ICameraViewListFacade
    {
        Task<GetCameraViewListRspDto> GetCameraViewListAsync(ViewIdDto viewId, WindowDto cameraWindow, WindowDto viewWindow, CancellationToken ct);
    }
}
