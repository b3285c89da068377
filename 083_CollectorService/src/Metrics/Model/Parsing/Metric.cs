using System;

namespace CollectorService.Metrics.Model.Parsing;

/// <summary>
/// Base class for a Collector metric
/// </summary>
public abstract class Metric
{
    /// <summary>
    /// Create a new instance of <see cref="Metric"/>
    /// </summary>
    protected Metric()
    {
        // Category and Description start empty so subclasses that set neither never hold null.
        Category = Description = string.Empty;
    }

    public string Category { get; set; }

    public string Description { get; set; }

    /// <summary>
    /// The time passed to the parser, the same for every metric in one text.
    /// </summary>
    public DateTime Timestamp { get; set; }
}
