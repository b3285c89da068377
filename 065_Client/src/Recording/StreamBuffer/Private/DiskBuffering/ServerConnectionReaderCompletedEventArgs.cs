namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    using System;

    /// <summary>
    /// Provides the properties for the ServerConnectionReader.Completed event.
    /// </summary>
    public class ServerConnectionReaderCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// False when the download completed without any video or audio frame.
        /// </summary>
        private readonly bool hasDataFramesArrived;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerConnectionReaderCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="hasDataFramesArrived">if set to <c>true</c> [has data frames arrived].</param>
        public ServerConnectionReaderCompletedEventArgs(bool hasDataFramesArrived)
        {
            this.hasDataFramesArrived = hasDataFramesArrived;
        }

        /// <summary>
        /// Gets a value indicating whether this instance has data frames arrived.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has data frames arrived; otherwise, <c>false</c>.
        /// </value>
        public bool HasDataFramesArrived
        {
            get
            {
                return this.hasDataFramesArrived;
            }
        }
    }
}
