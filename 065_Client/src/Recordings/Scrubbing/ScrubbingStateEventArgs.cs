/*
 * Carries the data for ScrubbingStateChanged: whether scrubbing started or stopped, for which tab,
 * and which cameras. On start that is the caller's list, and on stop it is every registered
 * camera.
 */
using System;
using System.Collections.Generic;
using Client.Common.Cameras.Data;

namespace Client.Recordings.Scrubbing {
    public class ScrubbingStateEventArgs : EventArgs {
        public ScrubbingStateEventArgs(
            bool isScrubbing,
            Guid tabId,
            IReadOnlyList<CameraModel> cameras) {
            IsScrubbing = isScrubbing;
            TabId = tabId;
            Cameras = cameras;
        }

        public bool IsScrubbing { get; }
        public Guid TabId { get; }
        public IReadOnlyList<CameraModel> Cameras { get; }
    }
}
