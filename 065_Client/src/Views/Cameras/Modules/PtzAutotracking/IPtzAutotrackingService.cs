using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common;
using WindowsClientApi.VideoSourceHandling.PtzAutotracking;

namespace Client.Views.Cameras.Modules.PtzAutotracking;

/// <summary>
/// This service provides core functionalities for the PtzAutotracking feature.
/// </summary>
public interface IPtzAutotrackingService
{
    Task SubscribeToPtzAutotrackingEventsAsync(IdDto deviceId, Action<PtzAutotrackingEventDto> resultAction, CancellationToken ct);

    /// <summary>
    /// Sets a provided objectid as tracking target of the specified camera.
    /// </summary>
    /// <param name="owner">Typically the view with a control unit raising the event to assume control over the target camera.</param>
    /// <param name="cameraId">The camera device identifier of the assumed target camera.</param>
    /// <param name="objectId">The identifier of the object on which the device should establish its tracking.</param>
    /// <returns>Returns the information if the control was successfully assumed.</returns>
    Task<bool> TrySetPtzAutotrackingTargetAsync(IViewModelBase owner, IdDto cameraId, int objectId);
}
