/*
 * Event data holding one DateTime, set in the constructor and read back through Position.
 */
namespace Client.Recording.StreamBuffer.Private
{
    using System;

    internal class PositionUpdateEventArgs : EventArgs
    {
        /// <summary>
        /// No setter writes this field, so the value stays fixed once created.
        /// </summary>
        private DateTime position;

        public PositionUpdateEventArgs(DateTime position)
        {
            this.position = position;
        }

        public DateTime Position
        {
            get
            {
                return this.position;
            }
        }
    }
}
