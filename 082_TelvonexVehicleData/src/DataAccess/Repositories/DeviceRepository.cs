namespace Telvonex.Vehicle.Data.DataAccess.Repositories;

using Telvonex.Vehicle.Data.Device.Model;
using Telvonex.Vehicle.Data.DataAccess.Model;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;

/// <summary>
/// Updates look up an existing device by DeviceId; unknown ids are never inserted, the update
/// returns null instead.
/// </summary>
public class DeviceRepository : Repository<DeviceEntity>, IDeviceRepository
{
    public DeviceRepository(VehicleDataContext vehicleDataContext, IMemoryCache memoryCache)
        : base(vehicleDataContext, memoryCache)
    {
    }

    /// <summary>
    /// Asynchronously updates a device entity with new information.
    /// </summary>
    /// <param name="device">The device model containing updated information.</param>
    /// <returns>
    /// If the update is successful, returns the updated <see cref="DeviceModel"/> entity; otherwise, returns <c>null</c>.
    /// Throws <see cref="ArgumentNullException"/> if the provided device model is <c>null</c>.
    /// </returns>
    /// <exception cref="ArgumentNullException">Thrown when the provided device model is <c>null</c>.</exception>
    public async Task<DeviceModel?> UpdateDeviceAsync(DeviceModel? device)
    {
        if (device == null)
        {
            // The message lands in the parameter-name slot of ArgumentNullException, not the
            // message slot.
            throw new ArgumentNullException($"{nameof(UpdateDeviceAsync)} device must not be null");
        }

        // The model is converted to an entity first so both overloads share one lookup-and-copy
        // path.
        var entity = await this.PrepareDeviceForUpdateAsync(device.ToDeviceEntity());

        if (entity is null)
        {
            return null;
        }
        else
        {
            var updatedEntity = await base.UpdateAsync(entity);

            return updatedEntity.ToDeviceModel();
        }
    }

    /// <summary>
    /// Same contract as the model overload, but returns the tracked entity rather than a model.
    /// </summary>
    public async Task<DeviceEntity?> UpdateDeviceAsync(DeviceEntity? device)
    {
        if (device == null)
        {
            throw new ArgumentNullException($"{nameof(UpdateDeviceAsync)} device must not be null");
        }

        var entity = await this.PrepareDeviceForUpdateAsync(device);

        if (entity is null)
        {
            return null;
        }
        else
        {
            return await base.UpdateAsync(entity);
        }
    }

    /// <summary>
    /// Returns the tracked entity with only name and MAC copied in; the group link and plates are
    /// left as stored. Null means no device with that DeviceId exists.
    /// </summary>
    private async Task<DeviceEntity?> PrepareDeviceForUpdateAsync(DeviceEntity device)
    {
        // retrieve existing entity
        var entity = await this.VehicleDataContext.Devices.FirstOrDefaultAsync(c => c.DeviceId == device.DeviceId);

        if (entity == null)
        {
            return null;
        }
        else
        {
            // updates
            entity.DeviceName = device.DeviceName;
            entity.MacAddress = device.MacAddress;
            return entity;
        }
    }
}
