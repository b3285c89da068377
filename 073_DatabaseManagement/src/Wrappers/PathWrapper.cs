/*
 * Forwards temporary file creation to Path.GetTempFileName behind a replaceable interface.
 */
using System.IO;

namespace DatabaseManagement.Wrappers;

public interface IPathWrapper
{
    string GetTempFileName();
}

internal class PathWrapper : IPathWrapper
{
    public string GetTempFileName() => Path.GetTempFileName();
}
