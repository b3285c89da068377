/*
 * Holds the shared per-tab state: the registered cameras, the latest requested position with its
 * camera lists, end date and zoom, and the flag marking a running fetch chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Common.Cameras.Data;

namespace Client.Recordings.Scrubbing.Private {
    internal class ScrubbingState {
        public ScrubbingState() {
            CameraStates = new List<CameraState>();
            LastRequestTime = DateTime.MinValue;
        }

        public DateTime EndDate { get; set; }
        public DateTime LastRequestTime { get; set; }
        public IReadOnlyCollection<CameraModel> LastCamerasToIgnore { get; set; }
        public IReadOnlyCollection<CameraModel> LastHiddenCameras { get; set; }

        /// <summary>
        /// Read and written only under a lock on this object.
        /// </summary>
        public bool IsSnapshotRequestOngoing { get; set; }
        public IList<CameraState> CameraStates { get; }
        /// <summary>
        /// False when no camera is registered or none is scrubbing.
        /// </summary>
        public bool IsScrubbing {
            get {
                lock (CameraStates) {
                    return CameraStates.Any(c => c.IsScrubbing);
                }
            }
        }

        public int ZoomFactor { get; set; }
    }
}
