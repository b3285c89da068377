namespace CA.Core.FileSystem
{
    /// <summary>Version information of the running program and of files.</summary>
    public interface IFileVersionUtilities
    {
        IFileVersionInfo GetInfoForEntryAssembly();
        bool TryGetInfoForFile(string path, out IFileVersionInfo fileVersionInfo);
    }
}
