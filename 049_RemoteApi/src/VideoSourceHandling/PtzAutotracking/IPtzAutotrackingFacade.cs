namespace WindowsClientApi.VideoSourceHandling.PtzAutotracking
{
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    using WindowsClientApi.Common;
    using WindowsClientApi.Video.Cameras;

    /// <summary>
    /// PTZ autotracking: the events of a device, and which object a camera tracks (-1: none).
    /// </summary>
    [ServiceContract]
    public interface IPtzAutotrackingFacade
    {
        Task SubscribePtzAutotrackingEventAsync(IdDto deviceId, IRemoteResults<PtzAutotrackingEventDto> partialResult, CancellationToken ct);

        Task SetPtzAutotrackingTargetAsync(CameraIdDto cameraId, int objectId, CancellationToken ct);
    }
}
