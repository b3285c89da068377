/*
 * Turns each tab the tab service currently holds into a "TabOpen" telemetry entity and sends them
 * in one batch tagged with the given parse id, running the work on a thread-pool task.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CA.Core.Telemetering;
using CA.Core.Telemetering.Models;
using Client.Tabs;
using Client.Tabs.Private;

namespace Client.Common.Telemetring.Private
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
				// ToList builds the complete entity list before any of it is sent.
				var entities = tabService.Tabs.Select(x => Converter.ToTelemetryEntity(x, "TabOpen")).ToList();
				Telemetry.SendEntities(entities, true, parsedId);
			});
		}
	}
}
