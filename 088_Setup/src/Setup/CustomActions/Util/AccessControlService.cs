/*
 * Builds access rules for well-known SIDs and applies a list of rules to a file or a directory.
 * Each apply starts from a new security object with inheritance blocked and adds only the listed
 * rules. After the call the target's DACL holds exactly the given rules, and no inherited or
 * earlier entries remain.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using Setup.CustomActions.Util.Wrappers;

namespace Setup.CustomActions.Util
{
    internal class AccessControlService : IAccessControlService
    {
        public void SetFileAccess(IFileInfoWrapper fileInfoWrapper, IList<FileSystemAccessRule> fileSystemAccessRules)
        {
            var fileSecurity = new FileSecurity();
            fileSecurity.SetAccessRuleProtection(true, false);

            foreach (var fileSystemAccessRule in fileSystemAccessRules)
            {
                fileSecurity.AddAccessRule(fileSystemAccessRule);
            }

            fileInfoWrapper.SetAccessControl(fileSecurity);
        }

        public FileSystemAccessRule CreateFileSystemAccessRuleForFile(WellKnownSidType sidType, FileSystemRights fileSystemRights, AccessControlType accessControlType)
        {
            // A file rule carries no inheritance flags, because a file has no children to pass
            // rules to.
            return new FileSystemAccessRule(new SecurityIdentifier(sidType, null), fileSystemRights, accessControlType);
        }

        public void SetDirectoryAccess(IDirectoryInfoWrapper directoryInfo, IList<FileSystemAccessRule> fileSystemAccessRules)
        {
            var directorySecurity = new DirectorySecurity();
            directorySecurity.SetAccessRuleProtection(true, false);

            foreach (var fileSystemAccessRule in fileSystemAccessRules)
            {
                directorySecurity.AddAccessRule(fileSystemAccessRule);
            }

            // A DirectoryInfo is built from the wrapper's FullName, so the wrapper supplies only
            // the path.
            new DirectoryInfo(directoryInfo.FullName).SetAccessControl(directorySecurity);
        }

        public FileSystemAccessRule CreateFileSystemAccessRuleForDirectory(WellKnownSidType sidType, FileSystemRights fileSystemRights, AccessControlType accessControlType,
            InheritanceFlags inheritanceFlags = InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
            PropagationFlags propagationFlags = PropagationFlags.None)
        {
            // With the default flags, the rule is inherited by both subfolders and files.
            return new FileSystemAccessRule(new SecurityIdentifier(sidType, null), fileSystemRights, inheritanceFlags, propagationFlags, accessControlType);
        }
    }
}
