/*
 * Runs one single-use motion search over a job's recordings and collects the times at which motion
 * was detected. SearchAsync obtains a recording searcher from the factory and gives it a motion
 * detector built from the configuration and the job's recordings. It subscribes to the searcher's
 * events, awaits the search, and in all cases unsubscribes and disposes the searcher. Abort may be
 * called from another thread and stops the running searcher.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Threading;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private.Video
{
    public class ImageMotionSearchSession : IImageMotionSearchSession
    {
        private readonly IList<DateTime> triggeredTimes;
        private Func<IRecordingMotionSearcher> lazyRecordingMotionSearcher;
        private IRecordingMotionSearcher recordingSearcher;
        private bool hasBeenStarted;
        private ImageMotionSearchJob imageSearchJob;

        public ImageMotionSearchSession(Func<IRecordingMotionSearcher> lazyRecordingMotionSearcher)
        {
            this.lazyRecordingMotionSearcher = lazyRecordingMotionSearcher;
            this.triggeredTimes = new List<DateTime>();
        }

        [SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly", Justification = "No finalizer.")]
        public async Task<IList<DateTime>> SearchAsync(ImageMotionSearchJob searchJob, SmartSearchConfiguration configuration, CancellationToken ct)
        {
            // The flag is set before any work, so a second call throws even if the first call
            // failed partway.
            ThrowIfAlreadyStarted();
            hasBeenStarted = true;
            // Sets up the searcher before subscribing, so the finally block can always unsubscribe
            // and dispose a non-null searcher. An exception from this call occurs outside the try.
            Initialize(searchJob, configuration);
            try
            {
                recordingSearcher.MotionSearchEvent += MotionDetectedHandler;
                recordingSearcher.MotionSearchProgressEvent += ProgressReporter;
                // Searching starts at the job's StartPosition. Events raised during the search add
                // trigger times and forward progress.
                await recordingSearcher.SearchAsync(imageSearchJob.StartPosition, ct);
            }
            finally
            {
                // Runs on success, failure and cancellation alike. Exceptions still propagate
                // after this cleanup.
                recordingSearcher.MotionSearchEvent -= MotionDetectedHandler;
                recordingSearcher.MotionSearchProgressEvent -= ProgressReporter;
                recordingSearcher.Dispose();
                recordingSearcher = null;
                // Be explicit to reduce the chance of memory leak, even though it should not be necessary to do so.
                lazyRecordingMotionSearcher = null;
            }
            // Returns the session's own list holding every time reported with MotionDetected set,
            // in the order the events arrived.
            return triggeredTimes;
        }

        /// <remarks>
        /// This method is intended to be used from another thread than <see cref="SearchAsync"/>.
        /// Calls <see cref="IRecordingMotionSearcher.Stop"/> so the smart search should abort as fast as possible.
        /// </remarks>
        public void Abort()
        {
            // Abort before start, or after cleanup has nulled the searcher, does nothing.
            if (!hasBeenStarted || recordingSearcher == null)
            {
                return;
            }
            recordingSearcher.Stop();
        }

        private void ThrowIfAlreadyStarted()
        {
            if (hasBeenStarted)
            {
                throw new InvalidOperationException("ImageMotionSearchSession can only be started once.");
            }
        }

        private void Initialize(ImageMotionSearchJob job, SmartSearchConfiguration configuration)
        {
            // The factory is invoked once per session; it is set to null after the search, which
            // is one more reason the session cannot be reused.
            recordingSearcher = lazyRecordingMotionSearcher.Invoke();
            recordingSearcher.MotionDetector = new SimpleMotionDetector(configuration);
            imageSearchJob = job;

            foreach (var recording in job.Recordings)
            {
                recordingSearcher.AddRecording(recording);
            }
        }

        private void ProgressReporter(object sender, MotionSearchProgressEventArgs e)
        {
            // Progress values are passed straight to the job's own progress sink, which the
            // splitter obtained from a shared aggregator.
            this.imageSearchJob.Progress.Report(e.ProgressValue);
        }

        private void MotionDetectedHandler(object sender, MotionSearchResultEventArgs e)
        {
            // Events without detected motion are ignored; only positive detections contribute
            // trigger times.
            if (e.MotionDetected)
            {
                triggeredTimes.Add(e.Time);
            }
        }
    }
}
