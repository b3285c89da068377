/*
 * Describes one device firmware upgrade. A Uri-based constructor stores all the common fields, and
 * a second constructor forwards to it and adds hardware ids, a download path, an upgrade type and
 * an optional downloadable firmware id. Each member is serialized except Url.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Firmware.Dtos;

namespace WindowsClientApi.DeviceHandling.UpgradeFirmware;

[DataContract]
public class UpgradeDto : Dto
{
    /// <summary>
    /// Passes the server id to Dto and stores each argument. The four members added by the second
    /// constructor stay null, or at the enum's default for FirmwareUpgradeType.
    /// </summary>
    public UpgradeDto(
        Guid serverId,
        int deviceId,
        int? firmwareId,
        string firmwareVersion,
        bool isLatestVersion,
        string path,
        Uri url,
        FirmwareStatusDto statusDto,
        FirmwareSource source
    ) : base(serverId)
    {
        DeviceId = deviceId;
        FirmwareId = firmwareId;
        FirmwareVersion = firmwareVersion;
        IsLatestVersion = isLatestVersion;
        Path = path;
        StatusDto = statusDto;
        Url = url;
        Source = source;
    }

    /// <summary>
    /// The upgrade command's form: the firmware's hardware ids, where it is downloaded from (a portal address, not a
    /// Uri), the kind of upgrade and the portal's id of a downloadable firmware.
    /// </summary>
    public UpgradeDto(
        Guid serverId,
        int deviceId,
        int? firmwareId,
        string firmwareVersion,
        IReadOnlyList<string> hardwareIds,
        bool isLatestVersion,
        string path,
        string downloadPath,
        FirmwareStatusDto statusDto,
        FirmwareSource source,
        FirmwareUpgradeTypeDto firmwareUpgradeType,
        int? downloadableFirmwareId
    ) : this(serverId, deviceId, firmwareId, firmwareVersion, isLatestVersion, path, null, statusDto, source)
    {
        // These four members are set only here. The chained call passes null as the Uri, so an
        // instance built this way always has Url null and uses DownloadPath instead.
        HardwareIds = hardwareIds;
        DownloadPath = downloadPath;
        FirmwareUpgradeType = firmwareUpgradeType;
        DownloadableFirmwareId = downloadableFirmwareId;
    }

    [DataMember] public int DeviceId { get; private set; }
    [DataMember] public IReadOnlyList<string> HardwareIds { get; private set; }
    [DataMember] public string DownloadPath { get; private set; }
    [DataMember] public FirmwareUpgradeTypeDto FirmwareUpgradeType { get; private set; }
    [DataMember] public int? DownloadableFirmwareId { get; private set; }
    [DataMember] public int? FirmwareId { get; private set; }
    [DataMember] public string FirmwareVersion { get; private set; }
    [DataMember] public bool IsLatestVersion { get; private set; }
    [DataMember] public string Path { get; private set; }
    [DataMember] public FirmwareStatusDto StatusDto { get; private set; }
    [DataMember] public FirmwareSource Source { get; private set; }
    /// <summary>
    /// Url has no DataMember attribute, so the DataContract serializer leaves it out. After
    /// deserialization, Url is null even if the sender set it.
    /// </summary>
    public Uri Url { get; private set; }
}
