using System.Collections.Generic;
using System.Security.AccessControl;
using System.Security.Principal;
using Setup.CustomActions.Util.Wrappers;

namespace Setup.CustomActions.Util
{
    internal interface IAccessControlService
    {
        void SetFileAccess(IFileInfoWrapper fileInfoWrapper, IList<FileSystemAccessRule> fileSystemAccessRules);

        FileSystemAccessRule CreateFileSystemAccessRuleForFile(WellKnownSidType sidType, FileSystemRights fileSystemRights, AccessControlType accessControlType);

        void SetDirectoryAccess(IDirectoryInfoWrapper directoryInfo, IList<FileSystemAccessRule> fileSystemAccessRules);

        FileSystemAccessRule CreateFileSystemAccessRuleForDirectory(WellKnownSidType sidType, FileSystemRights fileSystemRights, AccessControlType accessControlType,
            InheritanceFlags inheritanceFlags = InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
            PropagationFlags propagationFlags = PropagationFlags.None);
    }
}
