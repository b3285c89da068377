/*
 * Reports a scrubbing start or stop for one tab, with the cameras involved: the requested cameras
 * on start and every registered camera on stop.
 */
namespace Client.Views.Scrubbing
{
    using System;
    using System.Collections.Generic;
    using Common.Cameras.Data;

    public class ScrubbingStateEventArgs : EventArgs
    {
        public ScrubbingStateEventArgs(bool isScrubbing, Guid tabId, IReadOnlyList<CameraModel> cameras)
        {
            this.IsScrubbing = isScrubbing;
            this.TabId = tabId;
            this.Cameras = cameras;
        }

        public bool IsScrubbing { get; private set; }

        public Guid TabId { get; private set; }

        public IReadOnlyList<CameraModel> Cameras { get; private set; }
    }
}
