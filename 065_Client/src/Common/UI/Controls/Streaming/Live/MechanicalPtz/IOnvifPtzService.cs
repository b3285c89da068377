namespace Client.Common.UI.Controls.Streaming.Live.MechanicalPtz
{
    using System.Threading;
    using System.Threading.Tasks;
    using Client.Common.Cameras.Data;
    using WindowsClientApi.VideoSourceHandling.Onvif;
    using WindowsClientApi.VideoSourceHandling.Ptz;

    /// <summary>
    /// What callers use of the ONVIF PTZ service (Private/OnvifPtzService): a camera's PTZ node, configuration,
    /// absolute moves and focus. The Try members give null or false when the camera does not answer.
    /// </summary>
    public interface IOnvifPtzService
    {
        Task<NodeDto?> TryGetPtzNodeAsync(CameraModel camera, CancellationToken ct);

        Task TryAbsoluteMoveAsync(float posX, float posY, float posZoom, float speedPanTilt, float speedZoom, string coordinateSystem, CameraModel camera, CancellationToken ct);

        Task<PtzConfigurationWithOptionsDto?> TryGetConfigurationOptionsAsync(CameraModel camera, CancellationToken ct);

        Task<bool> TrySendConfigurationAsync(CameraModel camera, PtzConfigurationWithOptionsDto configuration, CancellationToken ct);

        Task<bool> TryFocusAsync(CameraModel camera, float position, float speed, string focusMode, CancellationToken ct);

        Task<bool> TryAutofocusAsync(CameraModel camera, CancellationToken ct);

        Task<MoveOptions20Dto?> TryGetFocusModesAsync(CameraModel camera, CancellationToken ct);

        Task TryStopFocusAsync(CameraModel camera, CancellationToken ct);

        Task<bool> TryGetIfSupportsPtzPresetsAsync(CameraModel camera, CancellationToken ct);
    }
}
