/*
 * Restore point data without group membership: id, device id, model and firmware version, all
 * fixed at construction.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.RestorePoint.Dtos;

[DataContract]
public class RestorePointMetaDataDto
{
    public RestorePointMetaDataDto(RestorePointIdDto restorePointId, IdDto deviceId, string deviceModel,
        string firmwareVersion)
    {
        RestorePointId = restorePointId;
        DeviceId = deviceId;
        DeviceModel = deviceModel;
        FirmwareVersion = firmwareVersion;
    }

    [DataMember] public RestorePointIdDto RestorePointId { get; private set; }
    [DataMember] public IdDto DeviceId { get; private set; }
    [DataMember] public string DeviceModel { get; private set; }
    [DataMember] public string FirmwareVersion { get; private set; }
}
