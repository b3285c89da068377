/*
 * Takes trigger times tagged with a sequence number, and closes the interval being built on
 * request.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private.Video
{
    public interface IIntervalAggregator
    {
        void AddTriggerTimes(long sequenceNumber, IList<DateTime> triggerTimes, CancellationToken ct);

        void CloseInterval();
    }
}
