namespace WindowsClientApi.VideoSourceHandling.Bodyworn
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    using WindowsClientApi.Video.Cameras;

    /// <summary>
    /// Which cameras are connected to a body worn user.
    /// </summary>
    [ServiceContract]
    public interface IBodyWornUserCameraFacade
    {
        /// <summary>
        /// The cameras of the given ones that are connected to a body worn user.
        /// </summary>
        Task<IReadOnlyList<CameraIdDto>> CamerasConnectedToBodyWornUserAsync(IReadOnlyList<CameraIdDto> cameras, CancellationToken ct = default);
    }
}
