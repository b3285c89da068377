/*
 * Gives StreamReader a ReadLineAsync overload that takes a CancellationToken and checks it once,
 * before reading.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace DatabaseManagement
{
    internal static class StreamReaderExtensions
    {
        internal static async Task<string> ReadLineAsync(this StreamReader streamReader, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            // The token isn't passed on, so cancelling mid-read doesn't stop this read.
            return await streamReader.ReadLineAsync();
        }
    }
}
