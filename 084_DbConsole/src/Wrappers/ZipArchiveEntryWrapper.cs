/*
 * Thin wrapper that passes a zip archive entry's names and its extraction through to
 * System.IO.Compression, so callers work against an interface.
 */
using System.IO.Compression;

namespace DbConsole.Wrappers
{
    /// <summary>
    /// Wrapper for <see cref="ZipArchiveEntry"/>.
    /// </summary>
    internal class ZipArchiveEntryWrapper : IZipArchiveEntryWrapper
    {
        private readonly ZipArchiveEntry zipArchiveEntry;
        

        public ZipArchiveEntryWrapper(ZipArchiveEntry zipArchiveEntry)
        {
            this.zipArchiveEntry = zipArchiveEntry;
        }


        /// <summary>
        /// Name is the last segment of FullName, which is the entry's path inside the archive.
        /// </summary>
        public string? Name => zipArchiveEntry.Name;

        public string? FullName => zipArchiveEntry.FullName;


        // Documented in IZipArchiveEntryWrapper.
        public void ExtractToFile(string destinationFileName)
        {
            // This overload does not overwrite an existing destination file; it throws an
            // IOException instead.
            zipArchiveEntry.ExtractToFile(destinationFileName);
        }
    }
}
