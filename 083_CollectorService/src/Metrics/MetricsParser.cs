/*
 * Turns Prometheus exposition text into a list of counter, gauge and histogram metrics that all
 * carry the caller's timestamp. ParsePrometheusExpositionText walks the text one metric at a time:
 * a # HELP line, then a # TYPE line, then every following line that begins with the metric name.
 * The type-specific methods turn those lines into samples using the generated regexes, ParseLabels
 * and the injected value parser. A metric is stored only once it has parsed fully and the next
 * header, a stray line or the end of text is reached. Any failure drops the metric being built and
 * is logged, and parsing resumes at the next header. Each failed line is reported to telemetry at
 * most once per distinct line text per 24 hours.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using CollectorService.Common;
using CollectorService.Telemetry;
using CollectorService.Telemetry.Model;

using Metric = CollectorService.Metrics.Model.Parsing.Metric;

namespace CollectorService.Metrics;

using CollectorService.Metrics.Model.Parsing;

using Microsoft.Extensions.Logging;

internal partial class MetricsParser : IMetricsParser
{
    /// <summary>
    /// IsBucket, IsBucketSum and IsBucketCount append these suffixes to the category. For category
    /// "req", a histogram needs req_bucket, req_sum and req_count lines.
    /// </summary>
    private const string HistogramBucketSuffix = "_bucket";
    private const string HistogramSumSuffix = "_sum";
    private const string HistogramCountSuffix = "_count";

    private readonly ILogger<MetricsParser> logger;
    private readonly IValueParser valueParser;
    private readonly ITelemetryService telemetryService;
    private readonly IDateTimeWrapper dateTimeWrapper;
    /// <summary>
    /// Maps the text of each failed line to the local time it was last sent to telemetry. Entries
    /// are overwritten but never removed, and every access happens under the lock in
    /// AddExceptionToTelemetry.
    /// </summary>
    private readonly IDictionary<string, DateTime> reportedMalformedMetricsLines = new Dictionary<string, DateTime>();

    public MetricsParser(ILogger<MetricsParser> logger, IValueParser valueParser, ITelemetryService telemetryService, IDateTimeWrapper dateTimeWrapper)
    {
        this.logger = logger;
        this.valueParser = valueParser;
        this.telemetryService = telemetryService;
        this.dateTimeWrapper = dateTimeWrapper;
    }

    /// <summary>
    /// Not anchored, so "# HELP" may appear anywhere in the line. Whitespace must follow the name.
    /// Group 1 is the name and group 2 is the rest of the line, which may be empty.
    /// </summary>
    [GeneratedRegex("# HELP\\s+([a-zA-Z0-9_]+)\\s+(.*)")]
    private static partial Regex NewMetricCategoryRegex();

    /// <summary>
    /// Group 2 accepts letters only and is mapped by GetMetricTypeFromString. The name in group 1
    /// is never compared with the HELP category.
    /// </summary>
    [GeneratedRegex("# TYPE\\s+([a-zA-Z0-9_]+)\\s+([a-zA-Z]+)")]
    private static partial Regex MetricTypeRegex();

    /// <summary>
    /// Group 1 is a name that may not end in '_'. Group 2 is the optional label text without its
    /// braces and cannot contain braces. Group 3 is an optional plain decimal with an optional
    /// lowercase exponent, and the line must end right after it. Values such as NaN or +Inf, or a
    /// trailing timestamp, make the match fail, and the value parsers then skip that line.
    /// </summary>
    [GeneratedRegex("^([a-zA-Z0-9_]+)(?<!_)(?:{([^{}]+)})?\\s+(-?\\d+(?:\\.\\d+)?(?:e[\\+-]?\\d+)?)?$")]
    private static partial Regex CollectorMetricValueRegex();

    public IList<Metric> ParsePrometheusExpositionText(string prometheusExpositionText, DateTime timeStamp)
    {
        using StringReader reader = new StringReader(prometheusExpositionText);

        IList<Metric> metrics = new List<Metric>();
        string metricCategory = string.Empty;
        Metric? currentMetric = null;
        // Carries a look-ahead between iterations: after a metric's value lines it holds the first
        // line that did not belong to that metric, and IsLineAvailable hands it to the next
        // iteration instead of reading again.
        string line = string.Empty;
        while (IsLineAvailable(reader, ref line))
        {
            logger.LogDebug("Parsing line :{Line}", line);
            try
            {
                // Each iteration must start at a # HELP header. Any other line, blank ones
                // included, first stores the metric built so far and then throws, so the catch
                // reports the line and skips it.
                if (!TryParseCategoryAndDescription(line, out string newCategory, out string description))
                {
                    if (currentMetric != null)
                    {
                        ValidateMetricAndAddToList(metrics, currentMetric);
                        currentMetric = null;
                        metricCategory = string.Empty;
                    }

                    var message = "The metric does not contain category or description '" + line + "'";
                    throw new MalformedMetricException(message);
                }

                logger.LogDebug("Found metric category: '{NewCategory}' with description: '{Description}'", newCategory, description);

                // The previous metric is stored once a new header or a non-header line is seen; the
                // last one is added after the loop.
                if (metricCategory != newCategory && !string.IsNullOrEmpty(metricCategory))
                {
                    // the metric we were parsing has ended, since we moved to another category
                    // store the currentMetric and parse the next
                    logger.LogDebug("Add previous metric: '{category}' to the metrics list.", metricCategory);
                    // Here currentMetric holds the previous metric, fully parsed. Had its parsing
                    // failed, the catch would have set it to null, and ValidateMetricAndAddToList
                    // only logs a null.
                    ValidateMetricAndAddToList(metrics, currentMetric);
                    currentMetric = null;
                }

                metricCategory = newCategory;

                // is the metric type header
                line = reader.ReadLine() ?? throw new MalformedMetricException("The line that contains the '# TYPE' of '" + metricCategory + "' is null.");
                // TryParseType succeeds for any word of letters. An unrecognized word becomes
                // MetricType.Unknown, which CreateMetricOfType rejects with
                // ArgumentOutOfRangeException, handled by the catch below.
                if (!TryParseType(line, out MetricType currentMetricType))
                {
                    var message = "The metric '" + metricCategory + "' is expected to have '# TYPE'";
                    throw new MalformedMetricException(message);
                }

                logger.LogDebug("Metric '{Category}' has type:'{MetricType}'", metricCategory, currentMetricType.ToString());

                // Also throws ArgumentException when the description is empty, as for "# HELP req
                // " with nothing after the space.
                currentMetric = CreateMetricOfType(currentMetricType, metricCategory, description, timeStamp);

                line = reader.ReadLine() ?? throw new MalformedMetricException("The metric " + metricCategory + " is expected to have at lease one value.");

                List<string> linesOfCurrentMetric = new List<string>();
                // Gathers lines by prefix only, so for category "req" it collects req_bucket and
                // req_sum lines and also a "requests_total" line. Collection stops at the first
                // empty or non-matching line, which stays in line for the next iteration. The end
                // of text becomes an empty string.
                while (IsSameMetric(line, metricCategory))
                {
                    linesOfCurrentMetric.Add(line);
                    line = reader.ReadLine() ?? string.Empty;
                }

                // Only the three concrete types arrive here, because CreateMetricOfType throws for
                // any other type. Each parser throws MalformedMetricException when it finds no
                // usable value, and the metric is then not stored.
                switch (currentMetric)
                {
                    case HistogramMetric histogramMetric:
                        ParseHistogramMetricValues(linesOfCurrentMetric, metricCategory, histogramMetric);
                        break;

                    case CounterMetric counterMetric:
                        ParseCounterMetricValue(linesOfCurrentMetric, counterMetric);
                        break;

                    case GaugeMetric gaugeMetric:
                        ParseGaugeMetricValue(linesOfCurrentMetric, gaugeMetric);
                        break;
                }
            }
            catch (Exception exception)
            {
                logger.LogWarning(exception, "Failed while parsing the text.");
                AddExceptionToTelemetry(line, exception);
                // Drops the metric being built so that a partly filled one is never stored.
                currentMetric = null;
                // If the failing position is a # HELP header, such as the look-ahead after a
                // metric whose values failed, it is kept so the next iteration starts there.
                // Otherwise line is cleared and the next iteration reads a fresh line.
                Match match = NewMetricCategoryRegex().Match(line);
                if (!match.Success)
                {
                    line = string.Empty;
                }
            }
        }

        logger.LogDebug("Reached end of file, saving the last metric to the list.");
        // Stores the last metric, since no later header followed it. For empty input or a dropped
        // last metric, only a warning is logged and the list may be empty.
        ValidateMetricAndAddToList(metrics, currentMetric);

        return metrics;
    }

    private static bool IsSameMetric(string line, string category)
    {
        return !string.IsNullOrEmpty(line) && line.StartsWith(category, StringComparison.InvariantCulture);
    }

    private static bool IsLineAvailable(TextReader reader, ref string line)
    {
        // A non-empty line is the look-ahead left by the previous iteration and is reused without
        // reading.
        if (!string.IsNullOrEmpty(line))
        {
            return true;
        }

        // Reads on only while Peek shows more characters. Once the text is exhausted this returns
        // false and the parsing loop ends.
        if (reader.Peek() != -1 && string.IsNullOrEmpty(line))
        {
            line = reader.ReadLine();
            return true;
        }

        return false;
    }

    private bool TryParseCategoryAndDescription(string line, out string newCategory, out string description)
    {
        newCategory = string.Empty;
        description = string.Empty;

        Match match = NewMetricCategoryRegex().Match(line);
        if (match.Success)
        {
            newCategory = match.Groups[1].Value;
            description = match.Groups[2].Value;
            return true;
        }

        return false;
    }

    private bool TryParseType(string line, out MetricType metricType)
    {
        metricType = MetricType.Unknown;
        Match match = MetricTypeRegex().Match(line);
        if (match.Success)
        {
            string typeString = match.Groups[2].Value;
            metricType = GetMetricTypeFromString(typeString);
            return true;
        }

        return false;
    }

    private Metric CreateMetricOfType(MetricType type, string category, string description, DateTime timeStamp)
    {
        if (string.IsNullOrEmpty(category))
        {
            throw new ArgumentException("Cannot be null or empty", nameof(category));
        }

        if (string.IsNullOrEmpty(description))
        {
            throw new ArgumentException("Cannot be null or empty", nameof(description));
        }

        Metric metric;

        switch (type)
        {
            case MetricType.Counter:
                metric = new CounterMetric(category, description, timeStamp);
                break;

            case MetricType.Gauge:
                metric = new GaugeMetric(category, description, timeStamp);
                break;

            case MetricType.Histogram:
                metric = new HistogramMetric(category, description, timeStamp);
                break;

            default:
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }

        return metric;
    }

    private void ParseHistogramMetricValues(List<string> lines, string category, HistogramMetric histogramMetric)
    {
        // Each flag records one of the three required parts, and all three must be set or the
        // method throws. For example, req_bucket and req_count lines with no req_sum give a
        // message that names only BucketSum.
        bool isBucketFound = false;
        bool isBucketCountFound = false;
        bool isBucketSumFound = false;

        foreach (string line in lines)
        {
            Match match = CollectorMetricValueRegex().Match(line);
            if (!match.Success)
            {
                logger.LogDebug("Failed to find the histogram values for '{Category}'", category);
                continue;
            }

            logger.LogDebug("Found values for histogram '{Category}'.", category);

            Dictionary<string, string> labels;
            // The suffixes are checked in this order. A category line with none of the suffixes is
            // ignored. A repeated _count or _sum line overwrites the earlier one, so the last one
            // wins.
            if (IsBucket(line, category))
            {
                // Buckets always carry labels, such as "le".
                labels = ParseLabels(CollectorMetricValueRegex().Match(line));
                logger.LogDebug("Add bucket '{Category}{HistogramBucketSuffix}'", category, HistogramBucketSuffix);
                histogramMetric.Buckets.Add(new MetricSample(labels, ParseDoubleFromLine(line)));
                isBucketFound = true;
            }
            else if (IsBucketCount(line, category))
            {
                // A _count or _sum line with no labels gets an empty label set.
                labels = ParseLabels(CollectorMetricValueRegex().Match(line));
                logger.LogDebug("Add Count '{Category}{HistogramCountSuffix}'", category, HistogramCountSuffix);
                histogramMetric.BucketCount = new MetricSample(labels, ParseDoubleFromLine(line));
                isBucketCountFound = true;
            }
            else if (IsBucketSum(line, category))
            {
                labels = ParseLabels(CollectorMetricValueRegex().Match(line));
                logger.LogDebug("Add Sum '{Category}{HistogramSumSuffix}'", category, HistogramSumSuffix);

                histogramMetric.BucketSum = new MetricSample(labels, ParseDoubleFromLine(line));
                isBucketSumFound = true;
            }
        }

        if (isBucketSumFound && isBucketCountFound && isBucketFound)
        {
            logger.LogDebug("Successfully parsed all histogram values for '{Category}'", category);
        }
        else
        {
            string errorMessage = string.Format(CultureInfo.InvariantCulture, "The metric '{0}' is missing {1} {2} {3}", category, isBucketSumFound ? string.Empty : "BucketSum", isBucketCountFound ? string.Empty : "BucketCount", isBucketFound ? string.Empty : "Buckets");
            throw new MalformedMetricException(errorMessage);
        }
    }

    private static bool IsBucket(string line, string category)
    {
        return line.StartsWith(category + HistogramBucketSuffix);
    }

    private static bool IsBucketSum(string line, string category)
    {
        return line.StartsWith(category + HistogramSumSuffix);
    }

    private static bool IsBucketCount(string line, string category)
    {
        return line.StartsWith(category + HistogramCountSuffix);
    }

    private double ParseDoubleFromLine(string line)
    {
        // Takes the last space or tab separated token, which is the value.
        return valueParser.ParseDouble(line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).Last());
    }

    private void ParseCounterMetricValue(IList<string> lines, CounterMetric counterMetric)
    {
        foreach (string item in lines)
        {
            Match match = CollectorMetricValueRegex().Match(item);

            if (!match.Success)
            {
                logger.LogDebug("Failed to find values for '{MetricCategory}'", counterMetric.Category);
                continue;
            }

            // Each line the regex matches becomes one sample. An unmatched line is only logged at
            // debug level.
            Dictionary<string, string> labels = ParseLabels(match);
            MetricSample sample = new MetricSample(labels, ParseDoubleFromLine(item));

            counterMetric.Samples.Add(sample);
        }

        // The counter is rejected only when not a single line matched, for example when its sole
        // value is NaN.
        if (!counterMetric.Samples.Any())
        {
            throw new MalformedMetricException($"The metric '{counterMetric.Category}' does not contain any values");
        }
    }

    private void ParseGaugeMetricValue(IList<string> lines, GaugeMetric gaugeMetric)
    {
        foreach (string item in lines)
        {
            Match match = CollectorMetricValueRegex().Match(item);

            if (!match.Success)
            {
                logger.LogDebug("Failed to find values for '{MetricCategory}'", gaugeMetric.Category);
                continue;
            }

            Dictionary<string, string> labels = ParseLabels(match);
            MetricSample sample = new MetricSample(labels, ParseDoubleFromLine(item));

            gaugeMetric.Samples.Add(sample);
        }

        // Same rule as for counters: the gauge fails only with zero samples.
        if (!gaugeMetric.Samples.Any())
        {
            throw new MalformedMetricException($"The metric '{gaugeMetric.Category}' does not contain any values");
        }
    }

    /// <summary>
    /// Returns an empty set when a sample has no braces. Pairs are split on ','
    /// and '=' without quote handling, so a comma or '=' inside a quoted value drops or breaks that
    /// pair, and a repeated key throws from Dictionary.Add.
    /// </summary>
    private Dictionary<string, string> ParseLabels(Match match)
    {
        if (string.IsNullOrEmpty(match.Groups[2].Value))
        {
            return new Dictionary<string, string>();
        }

        logger.LogDebug("Parse labels {Labels}", match.Groups[2]);
        // Example: group 2 le="0.5",code="200" splits into two pairs and yields {le: 0.5, code:
        // 200}.
        string[] labels = match.Groups[2].Value.Split(',');

        Dictionary<string, string> labelDictionary = new Dictionary<string, string>();
        foreach (string label in labels)
        {
            string[] keyValue = label.Split('=');
            if (keyValue.Length != 2)
            {
                logger.LogDebug("Label {Label} has incorrect key-value form. ", label);
                continue;
            }

            // Removes every quote character in both key and value, not just the outer ones.
            labelDictionary.Add(keyValue[0].Replace("\"", ""), keyValue[1].Replace("\"", ""));
        }

        return labelDictionary;
    }

    private MetricType GetMetricTypeFromString(string typeString)
    {
        // Case-insensitive, so "counter" and "COUNTER" both parse.
        if (!Enum.TryParse(typeString, true, out MetricType parsedType))
        {
            logger.LogDebug("Type string '{TypeString}' is not a known type", typeString);
            parsedType = MetricType.Unknown;
        }

        return parsedType;
    }

    private void ValidateMetricAndAddToList(IList<Metric> metrics, Metric? metric)
    {
        // Null when no metric was started or the last one failed.
        if (metric == null)
        {
            logger.LogWarning("The {ParameterName} is not initialized and cannot be added to the metrics list.", nameof(metric));
        }
        else
        {
            metrics.Add(metric);
        }
    }

    private void AddExceptionToTelemetry(string line, Exception e)
    {
        var now = dateTimeWrapper.NowLocal();

        // Holds the lookup and the update together, so two calls for the same line cannot both
        // report it.
        lock (reportedMalformedMetricsLines)
        {
            if (reportedMalformedMetricsLines.TryGetValue(line, out var lastReportedTime))
            {
                // A line reported less than 24 hours ago is skipped. A failure first sent at 10:00
                // is suppressed until 10:00 the next day, when it is sent again and its time
                // refreshed.
                if (now - lastReportedTime < TimeSpan.FromHours(24))
                {
                    return;
                }
            }
            telemetryService.AddErrorToTelemetry(TelemetryCategory.CollectorMetrics, e);
            reportedMalformedMetricsLines[line] = now;
        }
    }
}
