using System.Threading;

namespace Telvonex.MediaStreaming.DataStreaming
{
    /// <summary>
    /// A channel that is read and written, also with blocking calls (for the filter threads).
    /// </summary>
    public interface IExtendedDataChannel : IReadChannel, IWriteChannel
    {
        /// <summary>Blocks until at least one byte is read; 0 means the channel has ended.</summary>
        int Read(byte[] buffer, int offset, int count, CancellationToken ct);

        void Write(byte[] buffer, int offset, int count, CancellationToken ct);
    }
}
