/*
 * Result of a metrics aggregation over a time range. It takes either a success form, holding the
 * range, the snapshot count and the counter, gauge and histogram aggregates, or an error form
 * built by CreateSummaryWithErrorMessage. IsSuccess tells which form an instance is.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace CollectorService.Metrics.Model.Aggregation;

public class AggregateResult
{
    /// <summary>
    /// Private so the error form is made only through CreateSummaryWithErrorMessage. It leaves
    /// every data property at its default, so the lists are null and the dates are
    /// DateTime.MinValue.
    /// </summary>
    private AggregateResult(string error)
    {
        this.IsSuccess = false;

        this.ErrorMessage = error;
    }

    public AggregateResult(DateTime fromDateTimeUtc, DateTime toDateTimeUtc, int totalAvailableSnapshots, IReadOnlyList<CounterAggregate> countersAggregate, IReadOnlyList<GaugeAggregate> gauges, IReadOnlyList<HistogramAggregate> histogramsAggregate)
    {
        this.IsSuccess = true;

        this.FromDateTimeUtc = fromDateTimeUtc;
        this.ToDateTimeUtc = toDateTimeUtc;
        this.TotalAvailableSnapshots = totalAvailableSnapshots;
        this.CountersAggregate = countersAggregate;
        this.Gauges = gauges;
        this.HistogramsAggregate = histogramsAggregate;
    }

    public DateTime FromDateTimeUtc { get; }

    public DateTime ToDateTimeUtc { get; }

    public int TotalAvailableSnapshots { get; }

    public IReadOnlyList<CounterAggregate> CountersAggregate { get; }

    public IReadOnlyList<GaugeAggregate> Gauges { get; }

    public IReadOnlyList<HistogramAggregate> HistogramsAggregate { get; }

    /// <summary>
    /// Kept out of JSON together with ErrorMessage, so serialized output carries only the
    /// aggregated data.
    /// </summary>
    [JsonIgnore]
    public bool IsSuccess { get; }

    [JsonIgnore]
    public string ErrorMessage { get; }

    public static AggregateResult CreateSummaryWithErrorMessage(string errorMessage) => new(errorMessage);
}
