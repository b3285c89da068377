/*
 * Opens a zip archive for reading by file name and returns a disposable wrapper.
 */
namespace DbConsole.Wrappers
{
    internal interface IZipFileWrapper
    {
        IZipArchiveWrapper OpenRead(string archiveFileName);
    }
}
