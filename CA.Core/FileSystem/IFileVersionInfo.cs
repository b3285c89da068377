namespace CA.Core.FileSystem
{
    /// <summary>The version resource of a file.</summary>
    public interface IFileVersionInfo
    {
        string FileVersion { get; }
        int FileMajorPart { get; }
        int FileMinorPart { get; }
        int FileBuildPart { get; }
        string ProductVersion { get; }
        int ProductMajorPart { get; }
        int ProductMinorPart { get; }
        string FileName { get; }
        string OriginalFilename { get; }
        string FileDescription { get; }
        string ProductName { get; }
        string LegalCopyright { get; }
        System.Version ToFileVersion();
    }
}
