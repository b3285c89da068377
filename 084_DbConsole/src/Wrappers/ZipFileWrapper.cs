using System.IO.Compression;

namespace DbConsole.Wrappers
{
    /// <summary>
    /// Wrapper for <see cref="ZipFile"/>.
    /// </summary>
    internal class ZipFileWrapper : IZipFileWrapper
    {
        // Documented in IZipFileWrapper.
        public IZipArchiveWrapper OpenRead(string archiveFileName)
        {
            // The archive opens in read mode and keeps the file open until the wrapper is
            // disposed.
            return new ZipArchiveWrapper(ZipFile.OpenRead(archiveFileName));
        }
    }
}
