using System;

namespace Client.Recording.StreamBuffer
{
    /// <summary>
    /// Argument to the <see cref="IStreamBuffer.BufferLevelChanged"/> event.
    /// </summary>
    public class BufferLevelEventArgs : EventArgs
    {
        /// <summary>
        /// The arguments keep the buffer alongside its new level, so one handler can tell which of
        /// several buffers changed.
        /// </summary>
        private BufferLevel state;

        private IStreamBuffer source;

        /// <summary>
        /// Initializes a new instance of the <see cref="BufferLevelEventArgs"/> class.
        /// </summary>
        /// <param name="state">
        /// The buffer state.
        /// </param>
        public BufferLevelEventArgs(IStreamBuffer source, BufferLevel state)
        {
            this.source = source;
            this.state = state;
        }

        /// <summary>
        /// Gets the buffer state.
        /// </summary>
        public BufferLevel State
        {
            get
            {
                return this.state;
            }
        }

        /// <summary>
        /// Gets the buffer that changed state.
        /// </summary>
        public IStreamBuffer Source
        {
            get
            {
                return source;
            }
        }
    }
}
