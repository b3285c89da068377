using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;

namespace WindowsClientApi.VideoSourceHandling.TimeOverlay
{
    /// <summary>
    /// The text overlay (with date and time) that cameras burn into their video.
    /// </summary>
    [ServiceContract]
    public interface ITimeOverlayFacade
    {
        /// <summary>
        /// Sets the overlay text on each camera that has no other overlay; one result per camera.
        /// </summary>
        Task<IReadOnlyList<SetOverlayResultDto>> TrySetTimeOverlayAsync(IReadOnlyList<IdDto> cameraIds, string overlayText, CancellationToken ct);
    }
}
