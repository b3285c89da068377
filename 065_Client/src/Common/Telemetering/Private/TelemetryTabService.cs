/*
 * Sends one "TabOpen" telemetry record for each open tab, all tagged with the caller's parse id.
 * Conversion and sending run on a thread-pool task that the caller awaits.
 */
using System.Linq;
using System.Threading.Tasks;
using Client.Tabs;
using Client.Tabs.Private;
using CA.Core.Telemetering;

namespace Client.Common.Telemetering.Private
{
    internal class TelemetryTabService : ITelemetryTabService
    {
        private readonly TabService tabService;

        public TelemetryTabService(TabService tabService)
        {
            this.tabService = tabService;
        }

        public async Task SendTabTelemetryAsync(string parsedId)
        {
            await Task.Run(() =>
                           {
                               // ToList materializes the records before sending.
                               var entityList = tabService.Tabs.Select(x => Converter.ToTelemetryRecord(x, "TabOpen")).ToList();
                               Telemetry.SendEntities(entityList, true, parsedId);
                           });
        }
    }
}
