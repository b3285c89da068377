using System.Runtime.Versioning;
using System.Security.AccessControl;

namespace DatabaseManagement.Wrappers;

/// <summary>
/// DirectoryInfo behind IDirectoryInfoWrapper; made per path through Func&lt;string, IDirectoryInfoWrapper&gt;.
/// </summary>
internal class DirectoryInfoWrapper : IDirectoryInfoWrapper
{
    private readonly DirectoryInfo directoryInfo;

    public DirectoryInfoWrapper(string path)
        : this(new DirectoryInfo(path))
    {
    }

    public DirectoryInfoWrapper(DirectoryInfo directoryInfo)
    {
        this.directoryInfo = directoryInfo;
    }

    public bool Exists => directoryInfo.Exists;

    public string FullName => directoryInfo.FullName;

    public IDirectoryInfoWrapper CreateSubdirectory(string path) => new DirectoryInfoWrapper(directoryInfo.CreateSubdirectory(path));

    public FileInfo[] GetFiles(string searchPattern, SearchOption searchOption) => directoryInfo.GetFiles(searchPattern, searchOption);

    [SupportedOSPlatform("windows")]
    public void SetAccessControl(DirectorySecurity directorySecurity) => directoryInfo.SetAccessControl(directorySecurity);
}
