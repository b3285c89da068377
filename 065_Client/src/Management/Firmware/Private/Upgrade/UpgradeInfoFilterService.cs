/*
 * Filters lists of upgrade entries by firmware status. It finds firmware that must be downloaded
 * to the device's server, assigns those downloads to the servers that can provide them without
 * repeats, and picks firmware offered for download from the internet.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Common.Firmware;
using WindowsClientApi.DeviceHandling.Firmware.Dtos;

namespace Client.Management.Firmware.Private.Upgrade;

internal class UpgradeInfoFilterService : IUpgradeInfoFilterService
{
    public IReadOnlyList<FirmwareInfoModel> GetFirmwaresToDownloadFromServer(IReadOnlyList<UpgradeInfo> upgrades)
    {
        var firmwares = new List<FirmwareInfoModel>();
        foreach (var upgrade in upgrades)
        {
            // Keeps available firmware not yet present on the upgrade's own server. An upgrade
            // that shares firmware with another adds it once for each entry.
            if (upgrade.FirmwareStatus == FirmwareStatusDto.Available && !upgrade.Firmware.AvailableOnServers.ContainsKey(upgrade.ServerId))
            {
                firmwares.Add(upgrade.Firmware);
            }
        }
        return firmwares;
    }

    /// <summary>
    /// Adds each firmware to alreadyAdded, which the caller owns. When called once per server with
    /// the same list, each firmware is assigned to the first server that has an id for it.
    /// </summary>
    public IReadOnlyList<FirmwareInfoModel> GetFirmwaresToDownloadFromServer(ServerId serverId, IReadOnlyList<UpgradeInfo> upgrades, IList<FirmwareInfoModel> alreadyAdded)
    {
        var firmwares = GetFirmwaresToDownloadFromServer(upgrades);

        var firmwaresAvailableFromThisServer = new List<FirmwareInfoModel>();

        foreach (var firmware in firmwares)
        {
            if (firmware.TryGetFirmwareId(serverId) != null && !alreadyAdded.Contains(firmware))
            {
                firmwaresAvailableFromThisServer.Add(firmware);
                alreadyAdded.Add(firmware);
            }
        }

        return firmwaresAvailableFromThisServer;
    }

    public IReadOnlyList<FirmwareInfoModel> GetFirmwaresDownloadableFromInternet(IReadOnlyList<UpgradeInfo> upgrades)
    {
        // Uses the status on the firmware's DTO, not the upgrade's own FirmwareStatus.
        return upgrades.Select(upgrade => upgrade.Firmware).Where(f => f.FirmwareInfoDto.FirmwareStatus == FirmwareStatusDto.AvailableFromTelvonex).ToList();
    }
}
