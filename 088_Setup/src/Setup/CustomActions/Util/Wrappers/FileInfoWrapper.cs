/*
 * Wraps a FileInfo created from a path behind IFileInfoWrapper and forwards name, full path,
 * deletion and ACL writes to it.
 */
using System.IO;
using System.Security.AccessControl;

namespace Setup.CustomActions.Util.Wrappers
{
    internal class FileInfoWrapper : IFileInfoWrapper
    {
        private readonly FileInfo fileInfo;

        public FileInfoWrapper(string path)
        {
            fileInfo = new FileInfo(path);
        }

        public string Name => fileInfo.Name;
        public string FullName => fileInfo.FullName;

        public void Delete() => fileInfo.Delete();

        public void SetAccessControl(FileSecurity fileSecurity) =>
            fileInfo.SetAccessControl(fileSecurity);
    }
}
