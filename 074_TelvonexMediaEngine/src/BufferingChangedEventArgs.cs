using System;

namespace Telvonex.MediaEngine
{
    public class BufferingChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Fixed at construction; one instance per buffering transition.
        /// </summary>
        public BufferingChangedEventArgs(bool isBuffering)
        {
            this.isBuffering = isBuffering;
        }

        public bool IsBuffering => isBuffering;

        bool isBuffering;
    }
}
