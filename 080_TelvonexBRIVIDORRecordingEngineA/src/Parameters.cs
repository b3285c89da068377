/*
 * Shared constants for storage buffering, block file size, file stream buffering and network
 * timeout in seconds.
 */
namespace Telvonex.Brividor.RecordingEngineAmp
{
    static class Parameters
    {
        internal const int StorageBufferSize = 300;
        internal const long BlockFileSize = 100000000;      // 100 MB
        internal const int FileStreamBufferSize = 5000000;

        internal const double NetworkTimeout = 60; // 60s
    }
}
