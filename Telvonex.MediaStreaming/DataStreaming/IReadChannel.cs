using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.MediaStreaming.DataStreaming
{
    /// <summary>
    /// A channel bytes are read from (a media server's stream).
    /// </summary>
    public interface IReadChannel : IDisposable
    {
        /// <summary>Reads up to numberBytes bytes; an empty result means the channel has ended.</summary>
        Task<IEnumerable<byte>> ReadAsync(int numberBytes, CancellationToken ct);

        /// <summary>Reads up to count bytes into buffer; 0 means the channel has ended.</summary>
        Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken ct);
    }
}
