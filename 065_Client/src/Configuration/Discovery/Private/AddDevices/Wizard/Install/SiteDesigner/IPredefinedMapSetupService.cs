using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Services.SiteDesigner;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Install.SiteDesigner
{
    /// <summary>
    /// Adds the maps of a site designer project as map views, with the installed cameras and devices placed on them.
    /// </summary>
    public interface IPredefinedMapSetupService
    {
        Task AddMapsAsync(
            ServerId serverId,
            IEnumerable<SiteDesignerMapDto> maps,
            IEnumerable<IDiscoveredDeviceViewModel> installedCameras,
            IEnumerable<IDiscoveredDeviceViewModel> installedDevices,
            CancellationToken ct);
    }
}
