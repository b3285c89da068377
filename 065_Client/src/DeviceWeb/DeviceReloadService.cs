/*
 * Finds the open device web tabs whose server is among the given ids and reloads each one's device
 * at the same time, completing once every reload has finished. The tab service is only read; tabs
 * of any other type are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.ClientCommunication.Servers;
using Client.Tabs;

namespace Client.DeviceWeb
{
    /// <summary>
    /// The production implementation of <see cref="IDeviceReloadService"/>.
    /// </summary>
    public class DeviceReloadService : IDeviceReloadService
    {
        private readonly ITabService tabService;

        public DeviceReloadService(ITabService tabService)
        {
            this.tabService = tabService;
        }

        /// <inheritdoc/>
        public async Task ReloadTabDevicesAsync(IList<ServerId> serverIds)
        {
            // The pattern match both filters out non-device-web tabs and reads ServerId, so the
            // Cast afterwards cannot fail.
            var wantedTabs = tabService.Tabs
                                       .Where(t => t is DeviceWebTabViewModel w && serverIds.Contains(w.ServerId))
                                       .Cast<DeviceWebTabViewModel>()
                                       .ToList();

            // With no matching tabs the method returns at once and logs nothing.
            if (!wantedTabs.Any())
            {
                return;
            }

            Log.Debug($"Triggered reload of devices in {wantedTabs.Count} open device web tabs.");

            var reloadTasks = new List<Task>();
            foreach (var tab in wantedTabs)
            {
                // Each tab's reload returns immediately for tabs without a device id and logs
                // non-fatal failures itself, so one failing tab does not fault the others.
                reloadTasks.Add(tab.ReloadDeviceAsync());
            }

            await Task.WhenAll(reloadTasks);
        }
    }
}
