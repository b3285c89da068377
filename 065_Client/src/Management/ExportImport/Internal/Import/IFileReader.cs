/*
 * Reads a named file and returns its contents as a byte array.
 */
namespace Client.Management.ExportImport.Internal.Import
{
    public interface IFileReader
    {
        byte[] TryReadFile(string fileName);
    }
}
