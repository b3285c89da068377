/*
 * Bundles the inputs of one firmware upgrade run: the target server, the upgrade list, an event to
 * wait on, and an integer progress sink for downloads. All values are set once in the constructor.
 * The list and the event are stored by reference, so they are shared with the caller.
 */
using System.Collections.Generic;
using System.Threading;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Threading;
using WindowsClientApi.DeviceHandling.UpgradeFirmware;

namespace Client.Management.Firmware.Private.Upgrade
{
    internal class UpgradeTaskParameters
    {
        public UpgradeTaskParameters(ServerId serverId, IList<UpgradeDto> upgrades, ManualResetEvent waitEvent, Telvonex.Core.Threading.IProgress<int> downloadProgress)
        {
            this.WaitEvent = waitEvent;
            this.Upgrades = upgrades;
            this.ServerId = serverId;
            this.DownloadProgress = downloadProgress;
        }

        public ServerId ServerId { get; private set; }

        public IList<UpgradeDto> Upgrades { get; private set; }

        public ManualResetEvent WaitEvent { get; private set; }

        public Telvonex.Core.Threading.IProgress<int> DownloadProgress { get; private set; }
    }
}
