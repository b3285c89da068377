/*
 * Request to restore a device from one restore point. It limits the restore to the given item
 * types and item ids.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

[DataContract]
public class RestoreDeviceDto : Dto
{
    /// <summary>
    /// The server id comes from device.ServerId. A null device therefore throws
    /// NullReferenceException before any property is assigned.
    /// </summary>
    public RestoreDeviceDto(IdDto device, Guid restorePointId, IList<RestorePointItemTypeDto> typesToRestore,
        IList<RestorePointItemIdDto> itemsToRestore) : base(device.ServerId)
    {
        Device = device;
        RestorePointId = restorePointId;
        TypesToRestore = typesToRestore;
        ItemsToRestore = itemsToRestore;
    }

    [DataMember] public IdDto Device { get; private set; }

    [DataMember] public Guid RestorePointId { get; private set; }

    [DataMember] public IList<RestorePointItemTypeDto> TypesToRestore { get; private set; }

    [DataMember] public IList<RestorePointItemIdDto> ItemsToRestore { get; private set; }
}
