using System.Collections.Generic;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Receives a segment of a byte array: <paramref name="length"/> bytes from <paramref name="index"/>.
    /// </summary>
    public delegate void WriteByteArraySegment(IList<byte> data, uint index, uint length);
}
