using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace CollectorService.Metrics.Model.Parsing;

/// <summary>
/// Represents a collector metric sample value with their labels
/// </summary>
public sealed class MetricSample : IEquatable<MetricSample>
{
    /// <summary>
    /// Create an instance of a MetricSample
    /// </summary>
    /// <param name="labels">The labels of the sample</param>
    /// <param name="value">The value of the sample</param>
    public MetricSample(Dictionary<string, string> labels, double value)
    {
        Labels = labels;
        Value = value;
    }

    /// <summary>
    /// The labels of the sample
    /// </summary>
    public Dictionary<string, string> Labels { get; init; }

    /// <summary>
    /// The value of the sample
    /// </summary>
    public double Value { get; init; }

    /// <summary>
    /// Two samples are equal when their values are equal, they have the same number of labels and
    /// every label of this one exists with the same value in the other.
    /// </summary>
    public override bool Equals(object? obj)
    {
        return Equals(obj as MetricSample);
    }

    public bool Equals(MetricSample? other)
    {
        if (other == null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // Label counts must match, so the one-way lookup covers both label sets. double.Equals
        // treats NaN as equal to NaN.
        return Value.Equals(other.Value) && Labels.Count == other.Labels.Count && Labels.All(kvp => other.Labels.TryGetValue(kvp.Key, out var otherValue) && kvp.Value == otherValue);
    }

    public override int GetHashCode()
    {
        int hash = 17;
        // Labels are sorted by key so the hash does not depend on dictionary order; string hashes
        // are randomised per process, so the value must not be stored.
        foreach (var kvp in Labels.OrderBy(kvp => kvp.Key))
        {
            hash = hash * 31 + kvp.Key.GetHashCode();
            hash = hash * 31 + kvp.Value.GetHashCode();
        }
        hash = hash * 31 + Value.GetHashCode();
        return hash;
    }

    /// <inheritdoc />
    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        foreach (var label in Labels)
        {
            // Prints each label as "key:value" with a tab between them, then the value, for
            // example "le:0.5\t3".
            stringBuilder.Append(label.Key + ":" + label.Value + "\t");
        }
        stringBuilder.AppendLine(Value.ToString(CultureInfo.InvariantCulture));
        return stringBuilder.ToString();
    }
}
