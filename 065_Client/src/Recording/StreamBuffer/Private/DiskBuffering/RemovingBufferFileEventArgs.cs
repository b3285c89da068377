namespace Client.Recording.StreamBuffer.Private.DiskBuffering
{
    using System;
    using Telvonex.Core.Contracts;

    /// <summary>
    /// Provides the properties for the BufferFileManagerProvider.RemovingBufferFile event.
    /// </summary>
    public class RemovingBufferFileEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemovingBufferFileEventArgs"/> class.
        /// </summary>
        /// <param name="bufferFile">The buffer file to be removed.</param>
        public RemovingBufferFileEventArgs(BufferFile bufferFile)
        {
            // Null is not rejected here.
            this.BufferFile = bufferFile;
        }

        /// <summary>
        /// Gets the buffer file to be removed.
        /// </summary>
        public BufferFile BufferFile { get; private set; }
    }
}
