using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Services.SiteDesigner;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Install.SiteDesigner
{
    /// <summary>
    /// Installs what a Site Designer project describes.
    /// </summary>
    internal interface IInstallSiteDesignerService
    {
        Task InstallMapsAsync(ServerId serverId, IEnumerable<SiteDesignerMapDto> maps, IEnumerable<IDiscoveredDeviceViewModel> cameras, IEnumerable<IDiscoveredDeviceViewModel> devices, CancellationToken ct);
    }
}
