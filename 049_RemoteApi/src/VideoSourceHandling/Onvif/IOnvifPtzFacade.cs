using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;

namespace WindowsClientApi.VideoSourceHandling.Onvif
{
    /// <remarks>For internal use only.</remarks>
    [ServiceContract]
    public interface IOnvifPtzFacade
    {
        /// <remarks>For internal use only.</remarks>
        Task<PtzConfigurationWithOptionsDto> TryGetConfigurationOptionsAsync(IdDto cameraId, CancellationToken ct);

        /// <remarks>For internal use only.</remarks>
        Task TrySetConfigurationAsync(IdDto cameraId, PtzConfigurationWithOptionsDto configuration, CancellationToken ct);

        /// <remarks>For internal use only.</remarks>
        Task TryAbsoluteMoveAsync(IdDto cameraId, OnvifAbsolutePTZMoveDto move, CancellationToken ct);

        /// <remarks>For internal use only.</remarks>
        Task TryFocusAsync(IdDto cameraId, float position, float speed, string focusMode, CancellationToken ct);

        /// <remarks>For internal use only.</remarks>
        Task TryAutoFocusAsync(IdDto cameraId, CancellationToken ct);

        /// <remarks>For internal use only.</remarks>
        Task<FocusMoveOptionsDto> TryGetFocusModesAsync(IdDto cameraId, CancellationToken ct);

        /// <remarks>For internal use only.</remarks>
        Task TryStopFocusAsync(IdDto cameraId, CancellationToken ct);

        /// <remarks>For internal use only.</remarks>
        Task<bool> TryGetIfSupportsPtzPresetsAsync(IdDto cameraId, CancellationToken ct);
    }
}
