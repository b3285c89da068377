/*
 * Runs one telemetry pass that sends tab, system, and feature toggle telemetry in that order. All
 * three are tagged with the same newly generated id, so their records can be matched to one pass,
 * and a short delay separates the steps.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Client.Common.Telemetering.Private;
using CA.Core.Telemetering;


namespace Client.Common.Telemetering
{
    public class TelemetryService : TelemetryServiceBase
    {
        private readonly ITelemetryTabService telemetryTabService;
        private readonly ITelemetrySystemService telemetrySystemService;
        private readonly ITelemetryFeatureToggleService telemetryFeatureToggleService;

        public TelemetryService(ITelemetryTabService telemetryTabService, ITelemetrySystemService telemetrySystemService, ITelemetryFeatureToggleService telemetryFeatureToggleService)
        {
            this.telemetryTabService = telemetryTabService;
            this.telemetrySystemService = telemetrySystemService;
            this.telemetryFeatureToggleService = telemetryFeatureToggleService;
        }

        public override async Task CallTelemetryMethodsAsync(CancellationToken ct)
        {
            // A fresh id is generated for each call, so separate passes never share an id.
            var sessionParseId = Guid.NewGuid().ToString();

            await telemetryTabService.SendTabTelemetryAsync(sessionParseId);
            // Only the delays receive the cancellation token; the send calls take none.
            await ShortDelayAsync(ct);
            telemetrySystemService.SendSystemTelemetry(sessionParseId);
            await ShortDelayAsync(ct);
            telemetryFeatureToggleService.SendFeatureTogglesToTelemetry(sessionParseId);
        }
    }
}
