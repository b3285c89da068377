using System;
using System.Collections.Generic;

namespace CollectorService.Metrics.Model.Parsing;

/// <summary>
/// Represents a snapshot of all the metrics that were collected at a specific time.
/// </summary>
/// <param name="TimeStampUtc">The time the metrics where collected.</param>
/// <param name="Metrics">The collected metrics.</param>
public record MetricsSnapshot(DateTime TimeStampUtc, IList<Metric> Metrics);
