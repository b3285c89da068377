/*
 * Reads a named file and returns its contents as a byte array.
 */
namespace Client.Management.DeviceCredentials.Shared.Wizard.ActionAndFileSelect
{
    internal interface IFileReader
    {
        byte[] TryReadFile(string fileName);
    }
}
