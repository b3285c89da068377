/*
 * Zip entry view with short and full names and extraction to a file path.
 */
namespace DbConsole.Wrappers
{
    internal interface IZipArchiveEntryWrapper
    {
        string Name { get; }
        string FullName { get; }

        void ExtractToFile(string destinationFileName);
    }
}
