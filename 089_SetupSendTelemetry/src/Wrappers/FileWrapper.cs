/*
 * A thin pass-through from IFileWrapper to File.Exists.
 */
namespace Setup.SendTelemetry.Wrappers;

using System.IO;

internal class FileWrapper : IFileWrapper
{
    public bool Exists(string path) => File.Exists(path);
}
