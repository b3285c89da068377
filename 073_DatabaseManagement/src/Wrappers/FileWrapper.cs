/*
 * Forwards file reads, writes, existence checks and deletes to System.IO.File behind IFileWrapper
 * so callers can substitute it.
 */
using System.IO;

namespace DatabaseManagement.Wrappers;

public interface IFileWrapper
{
    public string ReadAllText(string path);
    public void WriteAllText(string path, string contents);
    public bool Exists(string path);
    public void Delete(string path);
}

internal class FileWrapper : IFileWrapper
{
    public string ReadAllText(string path) => File.ReadAllText(path);
    /// <summary>
    /// Creates the file or overwrites an existing one entirely.
    /// </summary>
    public void WriteAllText(string path, string contents) => File.WriteAllText(path, contents);
    public bool Exists(string path) => File.Exists(path);
    public void Delete(string path) => File.Delete(path);
}
