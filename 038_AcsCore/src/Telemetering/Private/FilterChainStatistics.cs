/*
 * Accumulates statistics for one filter chain: its yUML text and chain hash, both computed once at
 * construction, a start count beginning at 1, and its exceptions grouped by exception type plus a
 * problem ID. Counters change through Interlocked, and groups are kept in a concurrent dictionary,
 * because several filter threads can report into the same instance at once.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Telvonex.MediaStreaming;

namespace AcsCore.Telemetering.Private;

internal class FilterChainStatistics
{
    private readonly ConcurrentDictionary<(Type Type, int ProblemId), FilterChainException> exceptionDictionary;
    private int timesStarted;

    public FilterChainStatistics(FilterThreadInfo info)
    {
        this.FilterChainYuml = new FilterThreadInfoToYumlConverter(info, oneFilterPerRow: false).Convert();
        this.exceptionDictionary = new ConcurrentDictionary<(Type Type, int ProblemId), FilterChainException>();
        this.FilterChainHashCode = info.GetFilterChainHash();
        this.timesStarted = 1;
    }

    public string FilterChainYuml { get; }

    public int FilterChainHashCode { get; }

    // Special case: only reason to pass by type InterLocked to be granted access to original object
    public int TimesStarted => this.timesStarted;

    public ICollection<FilterChainException> Exceptions => this.exceptionDictionary.Values;

    public void AddStarted() => Interlocked.Increment(ref this.timesStarted);

    public void AddException(Exception e)
    {
        int problemId = this.GetProblemId(e);

        // The first exception of a group is stored with a count of 1. Later matches only increment
        // that entry's count, so the reported exception, stack trace and message stay those of the
        // first occurrence.
        this.exceptionDictionary.AddOrUpdate((e.GetType(), problemId),
            new FilterChainException(e, problemId),
            (_, exc) =>
            {
                exc.IncreaseCount();
                return exc;
            });
    }

    /// <summary>
    /// Folds each exception in the chain, outer first, into one hash. For an outer A wrapping B,
    /// the result is Combine(Combine(0, A type, A stack), B type, B stack). HashCode.Combine uses a
    /// per-process seed, so IDs are comparable only within one process run.
    /// </summary>
    private int GetProblemId(Exception e)
    {
        int problemId = 0;

        foreach (Exception exception in this.GetAllExceptions(e))
        {
            problemId = HashCode.Combine(problemId, exception.GetType().FullName, exception.StackTrace);
        }

        return problemId;
    }

    private IEnumerable<Exception> GetAllExceptions(Exception exception)
    {
        while (exception != null)
        {
            yield return exception;
            exception = exception.InnerException;
        }
    }
}
