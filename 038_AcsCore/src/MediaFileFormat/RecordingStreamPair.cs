namespace AcsCore.MediaFileFormat
{
    using System.IO;

    /// <summary>
    /// Represents a pair of streams, one for media data and one for index data.
    /// </summary>
    public class RecordingStreamPair
    {
        /// <summary>
        /// Both streams belong to one recording file pair; this class never disposes them.
        /// </summary>
        private readonly Stream mediaStream;
        private readonly Stream indexStream;

        /// <summary>
        /// Initializes a new instance of the <see cref="RecordingStreamPair" /> class.
        /// </summary>
        /// <param name="mediaStream">A stream for media data.</param>
        /// <param name="indexStream">A stream for index data.</param>
        public RecordingStreamPair(Stream mediaStream, Stream indexStream)
        {
            this.mediaStream = mediaStream;
            this.indexStream = indexStream;
        }

        /// <summary>
        /// Gets the stream for media data.
        /// </summary>
        public Stream MediaStream => mediaStream;

        /// <summary>
        /// Gets the stream for index data.
        /// </summary>
        public Stream IndexStream => indexStream;
    }
}
