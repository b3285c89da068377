/*
 * Checks for cancellation once and then awaits an ordinary line read, so cancelling the token
 * after that check does not interrupt the read.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;

namespace DatabaseManagement.Backup
{
    internal static class StreamReaderExtensions
    {
        internal static async Task<string> ReadLineAsync(this StreamReader streamReader, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            return await streamReader.ReadLineAsync();
        }
    }
}
