/*
 * Holds one planned upgrade: which device on which server gets which firmware model, whether that
 * firmware is the latest in its track, and the upgrade type. FirmwareId and FirmwareStatus are
 * read live from the model each time.
 */
namespace Client.Common.Firmware;

using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.DeviceHandling.Firmware.Dtos;

public class UpgradeInfo
{
    public UpgradeInfo(ServerId serverId, int device, FirmwareInfoModel firmware, bool isLatestVersionInTrack, FirmwareUpgradeType firmwareUpgradeType)
    {
        this.DeviceId = device;
        this.ServerId = serverId;
        this.Firmware = firmware;
        this.IsLatestVersionInTrack = isLatestVersionInTrack;
        this.FirmwareUpgradeType = firmwareUpgradeType;
    }

    public ServerId ServerId { get; }

    public int DeviceId { get; }

    public FirmwareInfoModel Firmware { get; }

    public bool IsLatestVersionInTrack { get; }

    public FirmwareUpgradeType FirmwareUpgradeType { get; }

    /// <summary>
    /// Looks up the id for this upgrade's server; null if the model has no entry for it.
    /// </summary>
    public int? FirmwareId
        => this.Firmware.TryGetFirmwareId(this.ServerId);

    public FirmwareStatusDto FirmwareStatus
        => this.Firmware.FirmwareInfoDto.FirmwareStatus;
}
