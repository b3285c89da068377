/*
 * Event data saying whether buffering started (true) or stopped (false).
 */
namespace Telvonex.MediaEngine.Streaming.Events
{
    using System;

    public class BufferingChangedEventArgs : EventArgs
    {
        public BufferingChangedEventArgs(bool isBuffering)
        {
            this.IsBuffering = isBuffering;
        }

        public bool IsBuffering { get; }
    }
}
