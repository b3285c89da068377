/*
 * Holds one registration of a camera in a tab: the key returned by Register, the camera, the
 * callback for its frames, and the three flags the aggregated service reads when choosing what to
 * fetch.
 */
using System;
using Client.Common.Cameras.Data;

namespace Client.Recordings.Scrubbing.Private {
    internal class CameraState {
        public CameraState(Guid id,
            CameraModel camera,
            Action<EncodedScrubbingFrameEventArgs> updateScrubbingFrame) {
            Id = id;
            Camera = camera;
            UpdateScrubbingFrame = updateScrubbingFrame;
        }

        public Guid Id { get; }
        public CameraModel Camera { get; }
        public Action<EncodedScrubbingFrameEventArgs> UpdateScrubbingFrame { get; }
        public bool IsScrubbing { get; set; }
        public bool IsExpanded { get; set; }
        public bool ShowOverlays { get; set; }
    }
}
