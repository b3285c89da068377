using Telvonex.Vehicle.Data.Cache;
using Telvonex.Vehicle.Data.Communication.Model;
using Telvonex.Vehicle.Data.EventSubscription.Model;
using System.Collections.Immutable;
using Telvonex.Vehicle.Data.Device.Model;
using Telvonex.Vehicle.Data.ExternalData.Model;
using Telvonex.Vehicle.Data.UserPermission.Model;

namespace Telvonex.Vehicle.Data.Camera;

/// <summary>
/// Get information about Telvonex cameras from ACS
/// </summary>
public interface ICameraService : ICache
{
    /// <summary>
    /// Get all the telvonex cameras from ACS 
    /// </summary>
    /// <param name="ct">Cancellation token</param>
    Task<ApiEnvelopeModel<IImmutableList<Model.Camera>>> GetAcsCamerasAsync(CancellationToken ct);

    /// <summary>
    /// Gets all Telvonex Cameras a user has access to based on their permissions
    /// </summary>
    /// <param name="userPermissions">User permissions</param>
    /// <param name="ct">Cancellation token</param>
    Task<IImmutableList<Model.Camera>> GetCamerasUserHasPermissionsForAsync(UserPermissions userPermissions, CancellationToken ct);

    /// <summary>
    /// Syncs only the database devices named by the DeviceId JSON in each event.
    /// </summary>
    Task SyncDevicesOnChangeEventsAsync(List<Event> deviceChangeEvents, CancellationToken ct);

    /// <summary>
    /// Syncs every stored device against ACS and may delete devices that ACS no longer lists.
    /// </summary>
    Task SyncAllDevicesWithAcsAsync(CancellationToken ct);
}
