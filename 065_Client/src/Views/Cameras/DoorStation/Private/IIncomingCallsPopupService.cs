using System;
using WindowsClientApi.Common;

namespace Client.Views.Cameras.DoorStation.Private;

/// <summary>
/// A manager for the incoming call popup window. Maintains the active calls and introduced by the doorbell camera.
/// </summary>
/// <remarks>
/// The window alert was conceived as singleton so that it always appears in the foreground
/// and avoids multiple instantiation if the alert is reopened from pooled view models on different tab or windows.
/// </remarks>
public interface IIncomingCallsPopupService
{
    event EventHandler<EventArgs> PopupClosing;

    bool IsCalling { get; }

    /// <summary>
    /// Add a camera/call pair associated with the input to incoming calls. If the user is not busy with a call from another doorcam the alert will be displayed.
    /// </summary>
    /// <param name="cameraId">The identifier for the camera device that has detected an incoming call.</param>
    /// <param name="callId">A unique identifier associated with the active speak mode call.</param>
    void AddIncomingCall(IdDto cameraId, string callId);

    /// <summary>
    /// Drops a pending call without touching an active speak session; RemoveActiveCall ends that.
    /// </summary>
    void RemoveIncomingCall(IdDto cameraId);

    /// <summary>
    /// Remove a camera/call pair associated with the input from active calls. This stops the speak mode from this doorstation or camera respectively.
    /// </summary>
    /// <param name="cameraId">The identifier of the camera for which the call is to be ended.</param>
    void RemoveActiveCall(IdDto cameraId);
}
