/*
 * Adapts System.Diagnostics.FileVersionInfo to the IFileVersionInfo interface by forwarding each
 * property read to the wrapped instance, so callers work against the interface and not the
 * framework type.
 */
using JetBrains.Annotations;

namespace CA.Core.FileSystem.Private
{
    using System.Diagnostics;

    internal sealed class FileVersionInfoWrapper : IFileVersionInfo
    {
        private readonly FileVersionInfo fileVersionInfo;

        public FileVersionInfoWrapper(FileVersionInfo fileVersionInfo)
        {
            this.fileVersionInfo = fileVersionInfo;
        }

        [CanBeNull] public string FileVersion => fileVersionInfo.FileVersion;
        public int FileMajorPart => fileVersionInfo.FileMajorPart;
        public int FileMinorPart => fileVersionInfo.FileMinorPart;
        public int FileBuildPart => fileVersionInfo.FileBuildPart;
        [CanBeNull] public string ProductVersion => fileVersionInfo.ProductVersion;
        public int ProductMajorPart => fileVersionInfo.ProductMajorPart;
        public int ProductMinorPart => fileVersionInfo.ProductMinorPart;
        [CanBeNull] public string FileName => fileVersionInfo.FileName;
        [CanBeNull] public string OriginalFilename => fileVersionInfo.OriginalFilename;
        [CanBeNull] public string FileDescription => fileVersionInfo.FileDescription;
        [CanBeNull] public string ProductName => fileVersionInfo.ProductName;
        [CanBeNull] public string LegalCopyright => fileVersionInfo.LegalCopyright;

        public System.Version ToFileVersion() => new System.Version(FileMajorPart, FileMinorPart, FileBuildPart);
    }
}
