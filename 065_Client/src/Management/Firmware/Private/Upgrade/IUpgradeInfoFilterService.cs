using System.Collections.Generic;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Firmware;

namespace Client.Management.Firmware.Private.Upgrade
{
    /// <summary>
    /// Chooses which firmware to fetch from a server and which from the internet.
    /// </summary>
    public interface IUpgradeInfoFilterService
    {
        IReadOnlyList<FirmwareInfoModel> GetFirmwaresToDownloadFromServer(IReadOnlyList<UpgradeInfo> upgrades);

        /// <summary>
        /// If you already have some firmware selected (by <see cref="FirmwareInfoModel.PrimaryKey"/>)
        /// the already added firmware are removed from the result.
        /// </summary>
        IReadOnlyList<FirmwareInfoModel> GetFirmwaresToDownloadFromServer(ServerId serverId, IReadOnlyList<UpgradeInfo> upgrades, IList<FirmwareInfoModel> alreadyAdded);
        
        /// <summary>
        /// Selects the upgrades that are fetched from the internet instead of from a server.
        /// </summary>
        IReadOnlyList<FirmwareInfoModel> GetFirmwaresDownloadableFromInternet(IReadOnlyList<UpgradeInfo> upgrades);
    }
}
