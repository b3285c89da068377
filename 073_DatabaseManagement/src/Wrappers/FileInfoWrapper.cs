using System.Runtime.Versioning;
using System.Security.AccessControl;

namespace DatabaseManagement.Wrappers;

/// <summary>
/// FileInfo behind IFileInfoWrapper; made per path through Func&lt;string, IFileInfoWrapper&gt;.
/// </summary>
public class FileInfoWrapper : IFileInfoWrapper
{
    private readonly FileInfo fileInfo;

    public FileInfoWrapper(string path)
    {
        fileInfo = new FileInfo(path);
    }

    public bool Exists => fileInfo.Exists;

    public long Length => fileInfo.Length;

    public string FullName => fileInfo.FullName;

    public void Delete() => fileInfo.Delete();

    [SupportedOSPlatform("windows")]
    public void SetAccessControl(FileSecurity fileSecurity) => fileInfo.SetAccessControl(fileSecurity);

    public Stream Create() => fileInfo.Create();

    public void Refresh() => fileInfo.Refresh();

    public StreamReader OpenText() => fileInfo.OpenText();
}
