using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.MediaStreaming.DataStreaming
{
    /// <summary>
    /// A channel bytes are written to (a media server's upload stream).
    /// </summary>
    public interface IWriteChannel : IDisposable
    {
        Task WriteAsync(IEnumerable<byte> data, CancellationToken ct);
    }
}
