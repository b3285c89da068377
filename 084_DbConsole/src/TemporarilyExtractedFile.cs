using DatabaseManagement.Wrappers;
using DbConsole.Wrappers;
using System.Collections.Generic;
using System.Linq;

namespace DbConsole
{
    /// <summary>
    /// Implementation of <see cref="ITemporarilyExtractedFile"/> that extracts a file to a temporary location and deletes it when disposed.
    /// </summary>
    internal class TemporarilyExtractedFile : ITemporarilyExtractedFile
    {
        private readonly IFileWrapper fileWrapper;


        /// <summary>
        /// The file is written in the constructor, so creating an instance means the file exists.
        /// Dispose then deletes it.
        /// </summary>
        public TemporarilyExtractedFile(IZipArchiveEntryWrapper entry, string extractPath, IFileWrapper fileWrapper)
        {
            this.fileWrapper = fileWrapper;

            // Only the entry name is used, without its archive folder. Entries with the same name
            // in different folders therefore map to the same path, and the extraction overload
            // used throws if the file already exists.
            FilePath = Path.Combine(extractPath, entry.Name);
            entry.ExtractToFile(FilePath);
        }
        public string FilePath { get; }


        // Documented in ITemporarilyExtractedFile.
        public void Dispose()
        {
            // Only the file is deleted here. The extraction folder itself is removed by the
            // caller.
            fileWrapper.Delete(FilePath);
        }
    }

    /// <summary>
    /// Extension methods for <see cref="IZipArchiveEntryWrapper"/>.
    /// </summary>
    internal static class ZipArchiveEntryExtensions
    {
        /// <summary>
        /// Extension method that extracts the names from a collection of <see cref="IZipArchiveEntryWrapper"/>.
        /// </summary>
        public static IEnumerable<string> GetNames(this IEnumerable<IZipArchiveEntryWrapper> entries)
        {
            // Name has no directory part, unlike FullName.
            return entries.Select(entry => entry.Name);
        }

        /// <summary>
        /// Extension method that extracts a <see cref="IZipArchiveEntryWrapper"/> to a temporary location and returns an <see cref="ITemporarilyExtractedFile"/> object.
        /// </summary>
        public static ITemporarilyExtractedFile ExtractTemporarily(this IZipArchiveEntryWrapper entry, string extractPath, IFileWrapper fileWrapper)
        {
            return new TemporarilyExtractedFile(entry, extractPath, fileWrapper);
        }
    }
}
