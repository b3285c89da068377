/*
 * Event data carrying whether exclusive listening has just been turned on or off.
 */
using System;

namespace Client.Views.Cameras
{
    public class ExclusivelyListeningToEventArgs : EventArgs
    {
        public ExclusivelyListeningToEventArgs(bool isExclusivelyListeningToActive)
        {
            this.IsExclusivelyListeningToActive = isExclusivelyListeningToActive;
        }

        public bool IsExclusivelyListeningToActive { get; }
    }
}
