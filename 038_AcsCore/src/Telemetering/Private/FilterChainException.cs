using System;
using System.Diagnostics;
using System.Threading;

namespace AcsCore.Telemetering.Private;

/// <summary>
/// One group of identical exceptions for a chain; the first instance is kept and later ones only
/// raise the count.
/// </summary>
internal class FilterChainException
{
    private int occurrences;

    public FilterChainException(Exception exception, int problemId)
    {
        this.Exception = exception;
        this.ProblemId = problemId;
        // The instance that creates the group is its first occurrence.
        this.occurrences = 1;
    }

    public Exception Exception { get; }

    public int ProblemId { get; }

    public string Message => this.Exception.Message;

    public int Occurrences => this.occurrences;

    // Special case: only reason to pass by type InterLocked to be granted access to original object
    public void IncreaseCount() => Interlocked.Increment(ref this.occurrences);

    public string GetStackTrace() => this.Exception.ToStringDemystified();
}
