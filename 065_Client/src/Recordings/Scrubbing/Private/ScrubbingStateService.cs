/*
 * Tracks whether one tab is showing scrubbing frames and forwards calls to the aggregated service
 * under TabId. Positions are passed on only while scrubbing is on, and ShowScrubbingFramesChanged
 * is raised on each start and stop. All of these run under syncLock, so start, stop and position
 * updates take effect one at a time. TabId has to be set before start, since every forwarded call
 * passes it.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Threading;
using Client.Common.Cameras.Data;

namespace Client.Recordings.Scrubbing.Private {
    internal class ScrubbingStateService : IScrubbingStateService {
        private readonly IAggregatedScrubbingService scrubbingService;
        private readonly object syncLock = new();

        public ScrubbingStateService(IAggregatedScrubbingService scrubbingService) {
            this.scrubbingService = scrubbingService;
        }

        public bool IsScrubbing { get; private set; }

        public event EventHandler<EventArgs<bool>> ShowScrubbingFramesChanged;

        public Guid TabId { get; set; }

        /// <summary>
        /// Resets only the local flag: it neither calls StopScrubbing nor raises the event, so the
        /// aggregated service's camera flags stay set.
        /// </summary>
        public void Clear() {
            lock (syncLock) {
                IsScrubbing = false;
            }
        }

        public void UpdatePosition(DateTime pos, DateTime end, int zoomFactor,
            IReadOnlyCollection<CameraModel> camerasToIgnore,
            IReadOnlyCollection<CameraModel> hiddenCameras) {
            lock (syncLock) {
                if (!IsScrubbing) {
                    return;
                }

                scrubbingService.UpdateFrame(pos, end, zoomFactor, camerasToIgnore, hiddenCameras, TabId);
            }
        }

        /// <summary>
        /// A repeated start is ignored. The service call and event handlers run while syncLock is
        /// held.
        /// </summary>
        public void StartShowingScrubbingFrames(IReadOnlyList<CameraModel> cameras) {
            lock (syncLock) {
                if (IsScrubbing) {
                    return;
                }

                IsScrubbing = true;

                scrubbingService.StartScrubbing(cameras, TabId);

                var handler = ShowScrubbingFramesChanged;
                handler?.Invoke(this, new EventArgs<bool>(true));
            }
        }

        /// <summary>
        /// A stop without a matching start is ignored, so StopScrubbing is called once per start.
        /// </summary>
        public void StopShowingScrubbingFrames() {
            lock (syncLock) {
                if (!IsScrubbing) {
                    return;
                }

                IsScrubbing = false;
                scrubbingService.StopScrubbing(TabId);

                var handler = ShowScrubbingFramesChanged;
                handler?.Invoke(this, new EventArgs<bool>(false));
            }
        }
    }
}
