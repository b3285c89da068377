/*
 * Mutable holder for crash records, aggregated metric results, a restart count and per-category
 * exception counts.
 */
using CollectorService.Metrics.Model.Aggregation;

namespace CollectorService.Telemetry.Model
{

	internal class TelemetryDataModel
	{
		public IList<CollectorCrashData> CrashData { get; set; } = new List<CollectorCrashData>();
		public IList<AggregateResult> CollectorMetricsData { get; set; } = new List<AggregateResult>();

		public int RestartCounter { get; set; }

		/// <summary>
		/// Getter-only, so the outer dictionary itself stays fixed while callers add categories and
		/// counts into it.
		/// </summary>
		public IDictionary<TelemetryCategory, IDictionary<Exception, int>> ExceptionsByCategory { get; } = new Dictionary<TelemetryCategory, IDictionary<Exception, int>>();
	}
}
