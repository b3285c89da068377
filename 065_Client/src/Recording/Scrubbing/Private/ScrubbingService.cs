/*
 * Drives scrubbing per camera. StartScrubbing creates one IScrubber for each camera through
 * injected factories, UpdateFrame passes the timeline position to each camera's scrubber, and the
 * scrubbers call back with frames that are raised as events. isScrubbing gates the flow: after
 * StopScrubbing, UpdateFrame and both frame callbacks do nothing, and the video transform caches
 * are cleared. One UpdateFrame overload works from recording lists and sequence ids and falls back
 * to a nearby recording start when the position has no recording. The other sends the position to
 * every camera within the timeline range.
 */
namespace Client.Recording.Scrubbing.Private
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Client.Common;
    using Client.Common.Cameras.Data;
    using Client.Common.FrameDecoding;
    using Client.Common.Snapshots;
    using Client.Common.UI.Controls.TimeLine;
    using Client.Configuration.Cameras.ScheduledExport.Data;
    using Client.Common.Snapshots.Private.FrameTransform;
    using CameraRecordingsDO = Client.Configuration.Cameras.ScheduledExport.Data.CameraRecordingsDO;

    [SingleInstance]
    internal class ScrubbingService : IScrubbingService
    {
        private readonly Func<ServerId, int, Action<SnapshotBitmap>, IScrubber> scrubberProvider;

        private readonly Func<ServerId, int, Action<SnapshotMediaFrame>, IScrubber> encodedScrubberProvider;

        private readonly ICachedVideoTransformService cachedVideoTransformService;

        private bool isScrubbing;

        /// <summary>
        /// Null until the first StartScrubbing, hence the null-conditional lookups. Each start
        /// replaces it, and StopScrubbing leaves it in place.
        /// </summary>
        private ConcurrentDictionary<CameraId, IScrubber> scrubbers;

        public ScrubbingService(
            Func<ServerId, int, Action<SnapshotBitmap>, IScrubber> scrubberProvider,
            Func<ServerId, int, Action<SnapshotMediaFrame>, IScrubber> encodedScrubberProvider,
            ICachedVideoTransformService cachedVideoTransformService)
        {
            this.scrubberProvider = scrubberProvider;
            this.encodedScrubberProvider = encodedScrubberProvider;
            this.cachedVideoTransformService = cachedVideoTransformService;
        }

        public event EventHandler<EncodedScrubbingFrameEventArgs> EncodedScrubbingFrameChanged;

        public event EventHandler<ScrubbingStateEventArgs> ScrubbingStateChanged;

        public event EventHandler<ScrubbingFrameEventArgs> ScrubbingFrameChanged;

        public void StartScrubbing(IList<CameraId> cameras, bool decode)
        {
            // A null or empty list changes nothing and raises no event.
            if (cameras == null || !cameras.Any())
            {
                return;
            }

            this.isScrubbing = true;
            this.FireScrubbingStateChanged(true);

            this.scrubbers = new ConcurrentDictionary<CameraId, IScrubber>();
            foreach (var camera in cameras)
            {
                // The decode flag chooses both the factory and the callback. TryAdd ignores a
                // duplicate CameraId, keeping the first scrubber.
                var scrubber = decode ? this.scrubberProvider(camera.ServerId, camera.DatabaseId, this.OnFrameRequestCompleted) : this.encodedScrubberProvider(camera.ServerId, camera.DatabaseId, this.OnEncodedFrameRequestCompleted);
                this.scrubbers.TryAdd(camera, scrubber);
            }
        }

        public void UpdateFrame(DateTime? position, IList<CameraRecordingsDO> cameraRecordings, bool useDeltaFrames)
        {
            if (!this.isScrubbing)
            {
                return;
            }

            if (position == null)
            {
                return;
            }

            foreach (var cameraRecordingsDO in cameraRecordings)
            {
                var cameraId = new CameraId(cameraRecordingsDO.Camera.Id, cameraRecordingsDO.Camera.ServerId);
                var recordingViewModels = cameraRecordingsDO.GetRecordingsByDateTime(position.Value);
                // Recordings whose camera Id is null are dropped before one is chosen.
                recordingViewModels = recordingViewModels.Where(recordingViewModel => recordingViewModel.Camera.Id != null);

                IScrubber scrubber = null;
                // While no scrubber map exists, the lookup yields false and the camera is logged
                // as an error.
                if (this.scrubbers?.TryGetValue(cameraId, out scrubber) ?? false)
                {
                    //Grid camera with recordings and scrubbing
                    var recordingViewModel = recordingViewModels.FirstOrDefault();
                    if (recordingViewModel != null)
                    {
                        // The first recording covering the position supplies the sequence id, and
                        // continue skips the fallback below.
                        scrubber.GetFrameObsoleteAsync(recordingViewModel.SequenceId, position.Value, useDeltaFrames).FailOnFaulted();
                        continue;
                    }

                    //Grid camera without recordings and scrubbing
                    var lastRequestCompletedTime = scrubber.GetLastRequestCompletedTime();

                    var newRequestTime = GetPositionWithFrame(cameraRecordingsDO, lastRequestCompletedTime, position);
                    if (newRequestTime != null)
                    {
                        var recordings = cameraRecordingsDO.GetRecordingsByDateTime(newRequestTime.Value);

                        var newRecordingViewModel = recordings.FirstOrDefault();
                        if (newRecordingViewModel != null)
                        {
                            scrubber.GetFrameObsoleteAsync(newRecordingViewModel.SequenceId, newRequestTime.Value, useDeltaFrames).FailOnFaulted();
                        }
                    }
                }
                else
                {
                    Log.Error("Could not find matching Scrubber for camera [{0}]", cameraId);
                }
            }
        }

        public void UpdateFrame(DateTime pos, DateTime end, IReadOnlyList<CameraModel> cameras, bool useDeltaFrames)
        {
            if (!this.isScrubbing)
            {
                return;
            }

            // Only cameras inside the timeline range are used, with duplicates collapsed by
            // CameraId equality.
            var uniqueCameraIds = cameras.Where(c => c.IsInTimelineLimit(pos, end)).Select(c => new CameraId(c)).Distinct((l, r) => l == r).ToList();
            if (!this.isScrubbing || !uniqueCameraIds.Any())
            {
                return;
            }

            foreach (var cameraId in uniqueCameraIds)
            {
                IScrubber scrubber = null;
                if (this.scrubbers?.TryGetValue(cameraId, out scrubber) ?? false)
                {
                    // The call is not awaited. A scrubber that is already fetching just records
                    // the newer time.
                    LongRunningTask.Run(() => scrubber.GetFrameAsync(pos, useDeltaFrames)).FailOnFaulted();
                }
                else
                {
                    Log.Error("Could not find matching Scrubber for camera [{0}]", cameraId);
                }
            }
        }

        public void StopScrubbing()
        {
            if (!this.isScrubbing)
            {
                return;
            }

            // Scrubbers stay in the map. Fetches still in flight may complete, but the callbacks
            // below drop their frames once the flag is false.
            this.isScrubbing = false;
            this.FireScrubbingStateChanged(false);

            this.cachedVideoTransformService.ClearCaches();
        }

        public void OnFrameRequestCompleted(SnapshotBitmap snapshotBitmap)
        {
            if (!this.isScrubbing)
            {
                return;
            }

            // The single bitmap is wrapped in a list to match the event argument type.
            this.FireScrubbingFrameChanged(new List<SnapshotBitmap>() { snapshotBitmap });
        }

        public void OnEncodedFrameRequestCompleted(SnapshotMediaFrame encodedFrame)
        {
            if (!this.isScrubbing)
            {
                return;
            }

            this.FireEncodedScrubbingFrameChanged(encodedFrame);
        }

        private void FireEncodedScrubbingFrameChanged(SnapshotMediaFrame frame)
        {
            this.EncodedScrubbingFrameChanged?.Invoke(this, new EncodedScrubbingFrameEventArgs(frame));
        }

        private void FireScrubbingFrameChanged(IList<SnapshotBitmap> bitmaps)
        {
            this.ScrubbingFrameChanged?.Invoke(this, new ScrubbingFrameEventArgs(bitmaps));
        }

        private void FireScrubbingStateChanged(bool isScrubbing)
        {
            this.ScrubbingStateChanged?.Invoke(this, new ScrubbingStateEventArgs(isScrubbing));
        }

        /// <summary>
        /// Needs a non-null position, which UpdateFrame ensures. If the last frame is earlier than
        /// the position, the previous start found for the position is used only when it is later
        /// than that frame: last 10:00 and position 10:05 give 10:03 if that start is 10:03, and
        /// null if it is 09:58. If the last frame is later, the next start after the position is
        /// used. Equal times give null.
        /// </summary>
        private static DateTime? GetPositionWithFrame(CameraRecordingsDO cameraRecordingsDO, DateTime lastRequestCompletedTime, DateTime? position)
        {
            if (lastRequestCompletedTime < position.Value)
            {
                var newTime = cameraRecordingsDO.FindPreviousStartTime(position.Value);
                if (newTime > lastRequestCompletedTime)
                {
                    return newTime;
                }
            }

            if (lastRequestCompletedTime > position.Value)
            {
                return cameraRecordingsDO.FindNextStartTime(position.Value);
            }

            return null;
        }
    }
}
