/*
 * Turns the proxy error messages counted by the aggregation service into telemetry records, one
 * per distinct message with its count. The aggregated counts are then reset, so each batch is
 * reported once. SendTelemetryBeforeClosing is true, which flags this source for a send before
 * closing.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using CA.Core.Telemetering;
using CA.Core.Telemetering.Models;

namespace Client.Common.SecureRemoteAccessV2.Proxy.Private;

internal class ProxyProcessTelemetry : ITelemetrySource
{
	private readonly IAggregatedProxyTelemetryService aggregatedProxyTelemetryService;

	public ProxyProcessTelemetry(IAggregatedProxyTelemetryService aggregatedProxyTelemetryService)
	{
		this.aggregatedProxyTelemetryService = aggregatedProxyTelemetryService;
	}

	public bool SendTelemetryBeforeClosing => true;

	public Task<IEnumerable<TelemetryRecord>> GetTelemetryAsync(CancellationToken ct)
	{
		var telemetry = new List<TelemetryRecord>();
		foreach (var aggregatedTelemetry in aggregatedProxyTelemetryService.GetAggregatedTelemetry())
		{
			var telemetryProperties = new TelemetryProperties();
			// Key is the message text and Value is its count. For example, a message seen 3 times
			// becomes Description=<message> and Count="3". The invariant culture keeps the number
			// format the same in every locale.
			var telemProperties = new Dictionary<TelemetryProperty, string>
			{
				{ TelemetryProperty.Description, aggregatedTelemetry.Key },
				{ TelemetryProperty.Success, false.ToString() },
				{ TelemetryProperty.Count, aggregatedTelemetry.Value.ToString(CultureInfo.InvariantCulture) }
			};
			AddTelemetryProperties(telemetryProperties, telemProperties);
			telemetry.Add(new TelemetryRecord
			{ Category = TelemetryCategory.SecureRemoteAccess_v1, Label = "ErrorRecievedFromProxyProcess", Properties = telemetryProperties });
		}

		// The reset comes after the loop, so counts already read above are not reported again on
		// the next call.
		aggregatedProxyTelemetryService.ResetAggregatedTelemetry();

		return Task.FromResult<IEnumerable<TelemetryRecord>>(telemetry);
	}

	private static TelemetryProperties AddTelemetryProperties(TelemetryProperties telemetryProperties, Dictionary<TelemetryProperty, string> propertiesToAdd)
	{
		foreach (var telemetryProperty in propertiesToAdd)
		{
			if (telemetryProperty.Value != null)
			{
				telemetryProperties.Add(telemetryProperty.Key, telemetryProperty.Value);
			}
		}
		return telemetryProperties;
	}
}
