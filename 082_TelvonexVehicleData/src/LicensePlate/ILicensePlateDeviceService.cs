using Telvonex.Vehicle.Data.Common.Model;
using Telvonex.Vehicle.Data.LicensePlate.Model;
using Telvonex.Vehicle.Data.UserPermission.Model;
using System.Collections.Immutable;

namespace Telvonex.Vehicle.Data.LicensePlate;

/// <summary>
/// Contract for reading license plate devices and their plate lists. Permitted and without-group
/// queries narrow the full device set by the caller's permissions.
/// </summary>
public interface ILicensePlateDeviceService
{
    /// <summary>
    /// Retrieves all license plate devices connected to the system.
    /// </summary>
    /// <param name="ct">A token to monitor for task cancellation requests.</param>
    /// <returns>A collection of LicensePlateDeviceInformation representing the devices.</returns>
    Task<IImmutableList<LicensePlateDeviceInformation>> GetAllLicensePlateDevicesAsync(CancellationToken ct);

    /// <summary>
    /// Retrieves all license plate device that the given user have access to.
    /// </summary>
    /// <param name="userPermissions">the user permissions.</param>
    /// <param name="ct">A token to monitor for task cancellation requests.</param>
    /// <returns>A task containing a collection of LicensePlateDeviceInformation representing the devices.</returns>
    Task<IImmutableList<LicensePlateDeviceInformation>> GetPermittedLicensePlateDevicesAsync(UserPermissions userPermissions, CancellationToken ct);

    /// <summary>
    /// Retrieves the license plate devices without group.
    /// </summary>
    /// <param name="userPermissions">the user permissions.</param>
    Task<IImmutableList<LicensePlateDeviceInformation>> GetLicensePlateDevicesWithoutGroupAsync(UserPermissions userPermissions, CancellationToken ct);

    /// <summary>
    /// Retrieves license plate lists along with corresponding names from a specified device asynchronously.
    /// </summary>
    /// <param name="deviceId">The identifier of the device from which to retrieve license plate lists and names.</param>
    /// <param name="ct">A token to monitor for task cancellation requests.</param>
    /// <returns>A task representing the asynchronous operation, containing the license plate lists and names.</returns>
    Task<DeviceLicensePlates> GetLicensePlateListsAndNamesAsync(string deviceId, CancellationToken ct);

    /// <summary>
    /// Updates the license plate lists and names.
    /// </summary>
    Task<ResponseModel<DeviceLicensePlates>> UpdateLicensePlateListsAndNamesAsync(DeviceLicensePlates deviceLicensePlates, CancellationToken ct);
}
