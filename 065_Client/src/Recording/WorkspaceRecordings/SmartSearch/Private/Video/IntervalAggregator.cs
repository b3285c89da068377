/*
 * Takes trigger times from concurrently finishing jobs and releases them in job order to the
 * interval builder, then reports each completed interval. Reports wait in a list sorted by
 * sequence number until every lower number has arrived. Only then is the contiguous run handed on.
 * CloseInterval reports the interval still open at the end.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading;
using CA.Core.Hysteresis;
using Client.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private.Video
{
    public class IntervalAggregator : IIntervalAggregator
    {
        private readonly CameraId cameraId;
        private readonly IIntervalBuilder intervalBuilder;
        private readonly IPartialResult<SmartSearchResult> partialResult;
        /// <summary>
        /// Holds job reports that arrived early, keyed by job sequence number. Adding a sequence
        /// number already present throws from SortedList.Add.
        /// </summary>
        private readonly SortedList<long, IList<DateTime>> pendingReports = new SortedList<long, IList<DateTime>>();
        /// <summary>
        /// Starting at -1 makes sequence number 0 the first one that can be released.
        /// </summary>
        private long lastReportedSequenceNumber = -1;
        private readonly object buildLock = new object();

        public IntervalAggregator(IIntervalBuilder intervalBuilder, CameraId cameraId, IPartialResult<SmartSearchResult> partialResult)
        {
            Parameter.Requires((cameraId.DatabaseId > 0), nameof(cameraId));
            Parameter.RequiresNotNull(partialResult, nameof(partialResult));

            this.intervalBuilder = intervalBuilder;
            this.cameraId = cameraId;
            this.partialResult = partialResult;
        }

        public void AddTriggerTimes(long sequenceNumber, IList<DateTime> triggerTimes, CancellationToken ct)
        {
            lock (pendingReports)
            {
                pendingReports.Add(sequenceNumber, triggerTimes);
            }

            // Runs under a separate build lock, so batches are taken and processed one at a time,
            // in order, and no report is handed out twice.
            lock (buildLock)
            {
                BuildIntervals(ct);
            }

        }

        public void CloseInterval()
        {
            // The builder's current interval is the one not yet closed by a later trigger time;
            // null means nothing is left to report.
            var lastTimeInterval = intervalBuilder.GetCurrentInterval();
            if (lastTimeInterval == null)
            {
                return;
            }

            partialResult.Report(new SmartSearchResult(cameraId, lastTimeInterval.Start, lastTimeInterval.End));
        }

        private void BuildIntervals(CancellationToken ct)
        {
            // Once cancellation is requested, no more trigger times are fed to the builder, though
            // reports are still queued.
            if (ct.IsCancellationRequested)
            {
                return;
            }
            var queuedReportsThatCanBeReportedNow = GetQueuedReportsThatCanBeReportedNow();

            foreach (var queuedReport in queuedReportsThatCanBeReportedNow)
            {
                // When cancelled mid-batch, the remaining times of this batch were already removed
                // from the queue and are not passed on.
                if (ct.IsCancellationRequested)
                {
                    return;
                }
                // Times go to the builder in job order; a non-null return is a finished interval,
                // which is reported immediately.
                var timeInterval = intervalBuilder.GetPreviousInterval(queuedReport);
                if (timeInterval != null)
                {
                    ReportInterval(timeInterval);
                }
            }
        }

        private IEnumerable<DateTime> GetQueuedReportsThatCanBeReportedNow()
        {
            var result = new List<DateTime>();
            lock (pendingReports)
            {
                var previousSequenceNumber = lastReportedSequenceNumber;
                // Releases only the gap-free run after the last reported number. Example: with 0
                // and 2 queued and lastReportedSequenceNumber at -1, only 0 is taken. When 1
                // arrives, 1 and 2 are taken and the counter becomes 2.
                foreach (var pendingReport in pendingReports.TakeWhile(pendingReport => pendingReport.Key == lastReportedSequenceNumber + 1))
                {
                    result.AddRange(pendingReport.Value);
                    lastReportedSequenceNumber++;
                }
                // The taken entries are the lowest keys, so removing index 0 once per released
                // report clears exactly that run.
                for (int i = 0; i < lastReportedSequenceNumber - previousSequenceNumber; i++)
                {
                    pendingReports.RemoveAt(0);
                }
            }

            return result;
        }

        private void ReportInterval(Interval timeInterval)
        {
            partialResult.Report(new SmartSearchResult(cameraId, timeInterval.Start, timeInterval.End));
        }
    }
}
