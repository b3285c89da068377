/*
 * Describes one restore point: its id, the device it belongs to, the first group it belongs to,
 * and the device's model and firmware version.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

[DataContract]
public class RestorePointDto
{
    public RestorePointDto(RestorePointIdDto restorePointId, IdDto deviceId, RestorePointGroupIdDto firstGroupId,
        string deviceModel, string firmwareVersion)
    {
        RestorePointId = restorePointId;
        DeviceId = deviceId;
        FirstGroupId = firstGroupId;
        DeviceModel = deviceModel;
        FirmwareVersion = firmwareVersion;
    }

    [DataMember] public RestorePointIdDto RestorePointId { get; private set; }
    [DataMember] public IdDto DeviceId { get; private set; }
    /// <summary>
    /// Holds only a single group id, the one passed as firstGroupId.
    /// </summary>
    [DataMember] public RestorePointGroupIdDto FirstGroupId { get; private set; }
    [DataMember] public string DeviceModel { get; private set; }
    [DataMember] public string FirmwareVersion { get; private set; }
}
