/*
 * Performs image-based motion search by splitting the recordings into jobs and running the jobs
 * concurrently. Each job runs in its own fresh search session. One interval aggregator per search
 * collects every job's trigger times by job index and turns them into result intervals. After all
 * jobs succeed, CloseInterval flushes the interval still open.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Client.Common;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private.Video
{
    [SingleInstance]
    public class ImageMotionSearchService : IImageMotionSearchService
    {
        private readonly Func<IIntervalAggregator, IImageMotionSearchSession> searchSessionProvider;
        private readonly int maxConcurrentSearches;
        private readonly IImageMotionSearchSplitter imageMotionSearchSplitter;
        private readonly Func<CameraId, IPartialResult<SmartSearchResult>, IIntervalAggregator> intervalAggregatorProvider;

        public ImageMotionSearchService(
            IImageMotionSearchSplitter imageMotionSearchSplitter,
            Func<IIntervalAggregator, IImageMotionSearchSession> searchSessionProvider,
            Func<CameraId, IPartialResult<SmartSearchResult>, IIntervalAggregator> aggregatorProvider,
            int maxConcurrentSearches)
        {
            // A value of zero or less is rejected, so at least one job can run at a time.
            Parameter.Requires(maxConcurrentSearches > 0);

            this.imageMotionSearchSplitter = imageMotionSearchSplitter;
            this.searchSessionProvider = searchSessionProvider;
            this.intervalAggregatorProvider = aggregatorProvider;
            this.maxConcurrentSearches = maxConcurrentSearches;
        }

        public ImageMotionSearchService(
            IImageMotionSearchSplitter imageMotionSearchSplitter,
            Func<IIntervalAggregator, IImageMotionSearchSession> searchSessionProvider,
            Func<CameraId, IPartialResult<SmartSearchResult>, IIntervalAggregator> aggregatorProvider)
            : this(imageMotionSearchSplitter,
                searchSessionProvider,
                aggregatorProvider,
                Math.Max(1, Environment.ProcessorCount - 1))
        {
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "All exceptions must be reported independent of origin.")]
        public async Task SearchAsync(MotionSearchParameters searchParameters, IPartialResult<SmartSearchResult> partialResult, Telvonex.Core.Threading.IProgress<int> progress, CancellationToken ct)
        {
            // Splitting is run through LongRunningTask.Run with the token, and it yields the full
            // job list before any job starts.
            var imageSearchJobs = await LongRunningTask.Run(() =>
            {
                return imageMotionSearchSplitter.Split(searchParameters, progress, ct);
            }, ct);

            // A single aggregator is shared by all jobs of this search, so their trigger times
            // merge into one ordered result stream for this camera.
            var intervalAggregator = intervalAggregatorProvider.Invoke(new CameraId(searchParameters.SmartSearchConfiguration.CameraId, searchParameters.SmartSearchConfiguration.ServerId), partialResult);
            try
            {
                // Runs PerformSearchAsync for every job, with maxConcurrentSearches passed to
                // Sequence.ForeachAsync.
                await Sequence.ForeachAsync(imageSearchJobs, maxConcurrentSearches, job => PerformSearchAsync(job, intervalAggregator, searchParameters.SmartSearchConfiguration, ct), ct);
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown unchanged so that SmartSearchService can recognise it.
                // Other non-fatal errors are wrapped in SmartSearchException.
                throw;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                throw new SmartSearchException("Search failed.", e);
            }
            // Reached only when every job finished without an exception, so the last open interval
            // is reported only for a completed search.
            intervalAggregator.CloseInterval();
        }

        private async Task PerformSearchAsync(ImageMotionSearchJob job, IIntervalAggregator intervalAggregator, SmartSearchConfiguration config, CancellationToken ct)
        {
            // A new session is created for each job, because a session can be started only once.
            var searchSession = searchSessionProvider.Invoke(intervalAggregator);
            // Cancelling the token calls Abort on this job's session, which stops its recording
            // searcher if it is running.
            ct.Register(searchSession.Abort);

            var triggerTimes = await searchSession.SearchAsync(job, config, ct);
            // Trigger times are tagged with the job's index, so the aggregator can hold them until
            // all earlier jobs have reported.
            intervalAggregator.AddTriggerTimes(job.JobIndex, triggerTimes, ct);
        }
    }
}
