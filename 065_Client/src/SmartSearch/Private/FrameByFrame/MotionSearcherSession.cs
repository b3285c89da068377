/*
 * Scans one recorded event for motion by requesting a snapshot every second from its start to its
 * end and comparing frames inside the configured detection area with MotionDetectionHelper. A
 * baseline frame is kept until a later frame differs from it. While frames keep differing, the
 * latest frame becomes the comparison frame. When a frame no longer differs, the span from the
 * baseline to that position is raised as ResultAdded. Every sample raises ProgressChanged with one
 * second, which the caller sums into overall progress.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Client.Common.Snapshots;
using Client.Common.UI.Controls.TimeLine;
using WindowsClientApi.Video.RecordingSnapshot;

using SDateTime = System.DateTime;
using STimeSpan = System.TimeSpan;

using RequestedSnapshotQualityLvlDto = WindowsClientApi.Video.RecordingSnapshot.SnapshotQualityRequestDto;

namespace Client.SmartSearch.Private.FrameByFrame
{
    internal class MotionSearcherSession : IMotionSearcherSession
    {
        #region Private fields

        /// <summary>
        /// Step between snapshots and the amount reported per step: a 10 s event yields up to 10
        /// snapshots and ten 1 s progress reports.
        /// </summary>
        private readonly STimeSpan sampleTime = STimeSpan.FromSeconds(1);
        private readonly Func<SmartSearchResultModel> resultProvider;
        private readonly IRecordingSnapshotService recordingSnapshotService;

        #endregion
        #region Public events

        public event EventHandler<Telvonex.Core.Threading.EventArgs<SmartSearchResultModel>> ResultAdded;
        public event EventHandler<Telvonex.Core.Threading.EventArgs<STimeSpan>> ProgressChanged;

        #endregion
        #region Public methods

        public MotionSearcherSession(Func<SmartSearchResultModel> resultProvider, IRecordingSnapshotService recordingSnapshotService)
        {
            this.resultProvider = resultProvider;
            this.recordingSnapshotService = recordingSnapshotService;
        }

        public async Task SearchAsync(
            EventModel e, WindowsClientApi.Streaming.MediaStreaming.QualityLevel quality, SmartSearchConfiguration configuration, CancellationToken ct)
        {
            IList<System.Windows.Point> candidatePoints = MotionDetectionHelper.CreateSamplePoints(configuration);
            Bitmap savedSample = null;
            bool hasMotion = false;
            bool isSearchingForEnd = false;
            SDateTime start = e.StartInPage;
            SDateTime pos = e.StartInPage;

            while (pos < e.EndInPage)
            {
                ct.ThrowIfCancellationRequested();

                SnapshotBitmap requestedSnapshotBitmap = await GetSnapshotAsync(e, quality, pos);
                if (requestedSnapshotBitmap == null)
                {
                    // A missing snapshot, including one from a request that failed synchronously
                    // in GetSnapshotAsync, ends the scan for this event. An ongoing motion span is
                    // still reported after the loop.
                    break;
                }

                ct.ThrowIfCancellationRequested();

                var bitmap = MotionDetectionHelper.GetBitmap(requestedSnapshotBitmap.Bitmap);

                // Scan state
                if (!isSearchingForEnd)
                {
                    // Starts a new baseline. The previous reference frame, if any, is disposed,
                    // this frame becomes the one later frames are compared with, and start marks
                    // where a result would begin.
                    savedSample?.Dispose();
                    savedSample = bitmap;
                    isSearchingForEnd = true;
                    start = pos;
                }
                else
                {
                    // Motion end check
                    var hadMotion = hasMotion;
                    // Trace at 1 s steps: the baseline is taken at 2 s. The frame at 3 s differs,
                    // so motion starts and that frame becomes the reference. The frame at 4 s
                    // matches it, so a result from 2 s to 4 s is added and the next frame becomes
                    // a new baseline.
                    hasMotion = MotionDetectionHelper.CheckMotion(savedSample, bitmap, configuration, candidatePoints);
                    isSearchingForEnd = hasMotion;

                    if (!hasMotion)
                    {
                        // A frame without motion is not kept. Because isSearchingForEnd is now
                        // false, the next iteration takes a fresh baseline.
                        bitmap?.Dispose();
                    }

                    // Search state: Motion end was not detected
                    if (hasMotion)
                    {
                        savedSample.Dispose();
                        savedSample = bitmap;
                    }
                    // Search state: Motion end was detected, show result
                    else if (hadMotion)
                    {
                        AddResult(e, start, pos);
                    }
                }

                ProgressChanged?.Invoke(this, new Telvonex.Core.Threading.EventArgs<STimeSpan>(this.sampleTime));
                pos += this.sampleTime;
            }

            // Motion detected in the recording's last frame
            if (isSearchingForEnd && hasMotion)
            {
                // Handles motion still running when the loop ends. The result ends at pos, one
                // step past the last sample; for example, 10 s after the start of a 10 s event
                // that moved until its end.
                AddResult(e, start, pos);
            }

            savedSample?.Dispose();
        }

        private Task<SnapshotBitmap> GetSnapshotAsync(
            EventModel e, WindowsClientApi.Streaming.MediaStreaming.QualityLevel quality, SDateTime pos)
        {
            try
            {
                // The catch covers only exceptions thrown while starting the request. One carried
                // by the returned task surfaces at the await in SearchAsync.
                return this.recordingSnapshotService.GetSnapshotAsync(
                    e.Camera.ServerId, e.Camera.Id.Value, ConvertToRequestedQualityLevel(quality), pos);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn(ex);
            }

            return Task.FromResult<SnapshotBitmap>(null);
        }

        private static RequestedSnapshotQualityLvlDto ConvertToRequestedQualityLevel(
            WindowsClientApi.Streaming.MediaStreaming.QualityLevel qualityLevel)
        {
            // High maps to Max, and both low levels map to Low; any other value throws the
            // exception built by Asserter.FailException.
            switch (qualityLevel)
            {
                case WindowsClientApi.Streaming.MediaStreaming.QualityLevel.Medium:
                    return RequestedSnapshotQualityLvlDto.Medium;
                case WindowsClientApi.Streaming.MediaStreaming.QualityLevel.High:
                    return RequestedSnapshotQualityLvlDto.Max;
                case WindowsClientApi.Streaming.MediaStreaming.QualityLevel.Low:
                case WindowsClientApi.Streaming.MediaStreaming.QualityLevel.LowUnused:
                    return RequestedSnapshotQualityLvlDto.Low;
                default:
                    throw Telvonex.Core.Contracts.Asserter.FailException();
            }
        }

        private void AddResult(EventModel e, SDateTime start, SDateTime end)
        {
            // Each result is a fresh model from resultProvider, filled with the event's camera and
            // the motion span before it is raised.
            SmartSearchResultModel result = this.resultProvider();

            result.SetData(e.Camera, start, end);

            this.ResultAdded?.Invoke(this, new Telvonex.Core.Threading.EventArgs<SmartSearchResultModel>(result));
        }

        #endregion
    }
}
