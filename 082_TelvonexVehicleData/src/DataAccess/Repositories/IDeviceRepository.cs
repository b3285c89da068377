using Telvonex.Vehicle.Data.Device.Model;

namespace Telvonex.Vehicle.Data.DataAccess.Repositories;

/// <summary>
/// Repository for DeviceEntity
/// </summary>
public interface IDeviceRepository : IRepository<Model.DeviceEntity>
{
    /// <summary>
    /// Updates a device based on the supplied device model
    /// </summary>
    /// <param name="device">The device to update.</param>
    Task<DeviceModel> UpdateDeviceAsync(DeviceModel device);

    /// <summary>
    /// Updates a device based on the supplied device entity
    /// </summary>
    /// <param name="device">The device to update.</param>
    Task<Model.DeviceEntity> UpdateDeviceAsync(Model.DeviceEntity device);
}
