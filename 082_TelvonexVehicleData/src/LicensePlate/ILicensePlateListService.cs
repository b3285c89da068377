using Telvonex.Vehicle.Data.Common.Model;
using Telvonex.Vehicle.Data.Device.Model;
using Telvonex.Vehicle.Data.LicensePlate.Model;
using System.Collections.Immutable;

namespace Telvonex.Vehicle.Data.LicensePlate;

/// <summary>
/// Contract for moving plate lists and list names between the system and devices. Lists and names
/// are read and written separately, and each multi-device update returns one Result per propagation
/// so partial failures can be reported.
/// </summary>
public interface ILicensePlateListService
{
    /// <summary>
    /// Updates license plate lists across multiple devices asynchronously.
    /// </summary>
    /// <param name="devicesLicensePlatesToUpdate">The devices and their corresponding license plates to update.</param>
    /// <param name="ct">A token to monitor for task cancellation requests.</param>
    /// <returns>A task representing the asynchronous operation.</returns>
    Task<IImmutableList<Result>> UpdateLicensePlateListsAndNamesOnDevicesAsync(DevicesLicensePlates devicesLicensePlatesToUpdate, CancellationToken ct);

    /// <summary>
    /// Retrieves the license plate lists from a specified device asynchronously.
    /// </summary>
    /// <param name="deviceId">The identifier of the device from which to retrieve the license plate lists.</param>
    /// <param name="ct">A token to monitor for task cancellation requests.</param>
    /// <returns>A task representing the asynchronous operation, containing the license plate lists.</returns>
    Task<LicensePlateLists> GetLicensePlateListsFromDeviceAsync(string deviceId, CancellationToken ct);

    /// <summary>
    /// Updates a license plate lists in a collection of devices.
    /// </summary>
    /// <param name="device">A collection of devices to apply the update to.</param> 
    /// <param name="licensePlateLists">A object containing license plate lists to update.</param>
    /// <param name="ct">Graceful cancellation notification.</param>
    /// <returns>>A task that represents the asynchronous multiple propagation operation, containing the full propagation report.</returns>
    Task<IImmutableList<Result>> UpdateLicensePlateListsOnDevicesAsync(IImmutableList<DeviceModel> device, LicensePlateLists licensePlateLists, CancellationToken ct);

    /// <summary>
    /// Updates a license plate list name in a collection of devices.
    /// </summary>
    /// <param name="device">A collection of devices to apply the update to.</param> 
    /// <param name="licensePlateListNames">A object containing license plate list names to update.</param> 
    /// <param name="ct">Graceful cancellation notification.</param>
    /// <returns>>A task that represents the asynchronous multiple propagation operation, containing the full propagation report.</returns>
    Task<IImmutableList<Result>> UpdateLicensePlateListNamesOnDevicesAsync(IImmutableList<DeviceModel> device, LicensePlateListNames licensePlateListNames, CancellationToken ct);

    /// <summary>
    /// Retrieves the license plate list names from a specified device asynchronously.
    /// </summary>
    /// <param name="deviceId">The identifier of the device from which to retrieve the license plate list names.</param>
    /// <param name="ct">A token to monitor for task cancellation requests.</param>
    /// <returns>A task representing the asynchronous operation, containing the license plate list names.</returns>
    Task<LicensePlateListNames> GetLicensePlateListNamesFromDeviceAsync(string deviceId, CancellationToken ct);
}
