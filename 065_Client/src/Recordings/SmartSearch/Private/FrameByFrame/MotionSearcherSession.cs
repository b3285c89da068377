/*
 * Scans one recorded event second by second, fetching a snapshot at each position and comparing it
 * with a reference frame to find motion segments. Snapshots are turned into GDI+ bitmaps on the UI
 * thread and passed to MotionDetectionHelper with sample points that are built once from the
 * configuration. Each processed second is reported through ProgressChanged. Each finished segment
 * goes through the injected factory and is raised through ResultAdded.
 */
using System;
using System.Drawing;
using System.Windows;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.UIDispatcher;
using Client.Common.Snapshots;
using Client.Common.UI.Controls.TimeLine;
using WindowsClientApi.Streaming.MediaStreaming;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;
using WindowsClientApi.Video.RecordingSnapshot;

namespace Client.Recordings.SmartSearch.Private.FrameByFrame
{
    internal class MotionSearcherSession : IMotionSearcherSession
    {
        private readonly Func<SmartSearchResultParameters, SmartSearchResultModel> resultProvider;
        private readonly IRecordingSnapshotService recordingSnapshotService;
        private readonly IDispatcherService dispatcherService;

        /// <summary>
        /// This is both the step between snapshots and the span reported per step.
        /// </summary>
        private readonly TimeSpan sampleTime = TimeSpan.FromSeconds(1);

        public MotionSearcherSession(Func<SmartSearchResultParameters, SmartSearchResultModel> resultProvider, IRecordingSnapshotService recordingSnapshotService, IDispatcherService dispatcherService)
        {
            this.resultProvider = resultProvider;
            this.recordingSnapshotService = recordingSnapshotService;
            this.dispatcherService = dispatcherService;
        }

        public event EventHandler<EventArgs<SmartSearchResultModel>> ResultAdded;

        public event EventHandler<EventArgs<TimeSpan>> ProgressChanged;

        public async System.Threading.Tasks.Task SearchAsync(EventModel e, QualityLevel quality, SmartSearchConfiguration configuration, System.Threading.CancellationToken ct)
        {
            var candidatePoints = MotionDetectionHelper.CreateSamplePoints(configuration);

            Bitmap savedSample = null;
            var hasMotion = false;
            var isSearchingForEnd = false;

            var start = e.StartInPage;
            var pos = e.StartInPage;

            while (pos < e.EndInPage)
            {
                ct.ThrowIfCancellationRequested();

                var snapshot = await GetSnapshotAsync(e, quality, pos);

                // A missing snapshot stops the scan of this event, and the remaining time is never
                // reported as progress.
                if (snapshot == null)
                {
                    break;
                }

                ct.ThrowIfCancellationRequested();

                var sample = dispatcherService.DispatchOnUIThread(() => MotionDetectionHelper.GetBitmap(snapshot.Bitmap));

                // With no comparison open, this frame becomes the reference and a possible segment
                // starts here.
                if (isSearchingForEnd == false)
                {
                    savedSample?.Dispose();
                    savedSample = sample;
                    isSearchingForEnd = true;
                    start = pos;
                }
                else
                {
                    // Trace with frames at 0 to 5 s: 0 s is the reference and 1 s shows no motion,
                    // so 2 s becomes the next reference. Motion at 3 s and 4 s replaces the
                    // reference each time. No motion at 5 s closes a segment from 2 s to 5 s.
                    var hadMotion = hasMotion;
                    hasMotion = MotionDetectionHelper.CheckMotion(savedSample, sample, configuration, candidatePoints, hadMotion);
                    // Motion keeps comparing against the newest frame; no motion makes the next
                    // frame a fresh reference.
                    isSearchingForEnd = hasMotion;

                    if (!hasMotion)
                    {
                        // Frames without motion are not kept, so only the reference bitmap stays
                        // alive between steps.
                        sample?.Dispose();
                    }

                    if (hasMotion)
                    {
                        savedSample.Dispose();
                        savedSample = sample;
                    }
                    else if (hadMotion)
                    {
                        // Segments shorter than MinimumDuration seconds are dropped.
                        if ((pos - start).TotalSeconds >= configuration.MinimumDuration)
                        {
                            AddResult(e, start, pos);
                        }
                    }
                }

                ProgressChanged?.Invoke(this, new EventArgs<TimeSpan>(sampleTime));

                pos += sampleTime;
            }

            // Motion still running at the end closes the segment at the last position, with no
            // duration check.
            if (isSearchingForEnd && hasMotion)
            {
                AddResult(e, start, pos);
            }

            savedSample?.Dispose();
        }

        private System.Threading.Tasks.Task<SnapshotBitmap> GetSnapshotAsync(EventModel e, QualityLevel quality, DateTime pos)
        {
            try
            {
                // The request passes CancellationToken.None, so cancellation is seen only between
                // snapshots. Only exceptions thrown while starting the call are caught; a task
                // that faults later throws at the caller's await.
                return recordingSnapshotService.GetSnapshotAsync(e.Camera.ServerId!, e.Camera.Id!.Value, ConvertToRequestedQualityLevel(quality), pos, true, true, System.Threading.CancellationToken.None);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn(ex);
            }

            return System.Threading.Tasks.Task.FromResult<SnapshotBitmap>(null);
        }

        private static SnapshotQualityRequestDto ConvertToRequestedQualityLevel(QualityLevel qualityLevel)
        {
            switch (qualityLevel)
            {
                case QualityLevel.Low:
                    return SnapshotQualityRequestDto.Low;
                case QualityLevel.Medium:
                    return SnapshotQualityRequestDto.Medium;
                case QualityLevel.High:
                // Maximum uses the High snapshot quality.
                case QualityLevel.Maximum:
                    return SnapshotQualityRequestDto.High;
                default:
                    // Any other quality value is treated as an assertion failure.
                    throw Asserter.FailException();
            }
        }

        private void AddResult(EventModel e, DateTime start, DateTime pos)
        {
            // The result runs from the segment's start to the first position without motion.
            var resultModel = resultProvider(new SmartSearchResultParameters(e.Camera, start, pos));
            ResultAdded?.Invoke(this, new EventArgs<SmartSearchResultModel>(resultModel));
        }
    }
}
