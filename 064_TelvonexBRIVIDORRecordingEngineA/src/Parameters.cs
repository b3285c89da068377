namespace Telvonex.BRIVIDOR.RecordingEngineAMP
{
    /// <summary>
    /// Private parameters used within recording engine monitors.
    /// </summary>
    internal static class Parameters
    {
        /// <summary>
        /// Number of blocks in storage buffer. A block contains max one network buffer and one single media frame.
        /// The number of blocks should ideally be adapted to the test case.
        /// </summary>
        internal const int StorageBufferSize = 300;

        /// <summary>
        /// Max file size when storing to files. No media frame will be stored partially to a file.
        /// </summary>
        internal const long BlockFileSize = 100000000;
        
        /// <summary>
        /// Max filestream buffer size.
        /// </summary>
        internal const int FileStreamBufferSize = 5000000;

        /// <summary>
        /// Timeout in seconds for nas write operations.
        /// </summary>
        internal const double NetworkTimeout = 60.0;
    }
}
