using System.Security.AccessControl;

namespace Setup.CustomActions.Util.Wrappers
{
    internal interface IFileInfoWrapper
    {
        string Name { get; }

        string FullName { get; }

        void Delete();

        void SetAccessControl(FileSecurity fileSecurity);
    }
}
