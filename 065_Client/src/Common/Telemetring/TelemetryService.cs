/*
 * Sends one telemetry round: tab entities first, then system telemetry, both tagged with the same
 * freshly generated GUID string, with a short base-class delay after each step.
 */
using CA.Core.Diagnostics;
using CA.Core.Telemetering;
using System;
using System.Threading;
using System.Threading.Tasks;
using Client.Common.Telemetring.Private;

namespace Client.Common.Telemetring
{
	public class TelemetryService : TelemetryServiceBase
	{
		private readonly ITelemetryTabService telemetryTabService;
		private readonly ITelemetrySystemService telemetrySystemService;


		public TelemetryService(ITelemetryTabService telemetryTabService, ITelemetrySystemService telemetrySystemService)
		{
			this.telemetryTabService = telemetryTabService;
			this.telemetrySystemService = telemetrySystemService;
		}

		public override async Task CallTelemetryMethodsAsync(CancellationToken ct)
		{
			// A new id is made on every call, so each round's tab and system records share their
			// own id.
			var sessionParseId = Guid.NewGuid().ToString();

			await telemetryTabService.SendTabTelemetryAsync(sessionParseId);
			// The token is only passed to these delays; neither send call receives it.
			await ShortDelayAsync(ct);

			telemetrySystemService.SendSystemTelemetry(sessionParseId);
			await ShortDelayAsync(ct);
		}
	}
}
