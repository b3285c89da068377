/*
 * Wraps an open zip archive. Each read of Entries builds a new read-only list with a fresh wrapper
 * for every entry. Dispose closes the archive, after which those entries can no longer be
 * extracted.
 */
using System.Collections.ObjectModel;
using System.IO.Compression;

namespace DbConsole.Wrappers
{
    /// <summary>
    /// Wrapper for <see cref="ZipArchive"/>.
    /// </summary>
    internal class ZipArchiveWrapper : IZipArchiveWrapper
    {
        private readonly ZipArchive zipArchive;


        public ZipArchiveWrapper(ZipArchive zipArchive)
        {
            this.zipArchive = zipArchive;
        }


        // Documented in IZipArchiveWrapper.
        public ReadOnlyCollection<IZipArchiveEntryWrapper> Entries => new(zipArchive.Entries.Select(entry => new ZipArchiveEntryWrapper(entry)).ToArray<IZipArchiveEntryWrapper>());


        // Documented in IZipArchiveWrapper.
        public void Dispose()
        {
            // Releases the archive together with the file stream that opening it holds.
            zipArchive.Dispose();
        }
    }
}
