/*
 * Writes bytes to a named file and returns a bool result.
 */
namespace Client.Management.ExportImport.Internal.Export
{
    public interface IFileWriter
    {
        bool WriteFile(string fileName, byte[] fileData);
    }
}
