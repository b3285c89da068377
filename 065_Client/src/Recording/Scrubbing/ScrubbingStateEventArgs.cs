/*
 * Event data telling whether scrubbing is active, optionally tagged with a tab Guid; without one,
 * TabId stays Guid.Empty.
 */
using System;

namespace Client.Recording.Scrubbing
{
    public class ScrubbingStateEventArgs : EventArgs
    {
        public ScrubbingStateEventArgs(bool isScrubbing)
        {
            IsScrubbing = isScrubbing;
        }

        public ScrubbingStateEventArgs(bool isScrubbing, Guid tabId) : this(isScrubbing)
        {
            TabId = tabId;
        }

        public bool IsScrubbing { get; private set; }

        public Guid TabId { get; private set; }
    }
}
