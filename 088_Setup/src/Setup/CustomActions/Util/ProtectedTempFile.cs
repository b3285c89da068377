/*
 * Creates an empty temp file and restricts its ACL to full control for Administrators and
 * LocalSystem. Only then does it write the given content, so the content is never stored in a file
 * with the default ACL. All file, path and ACL work goes through the injected services. Dispose
 * deletes the file. The session wrapper may be null, in which case the create and delete messages
 * are not logged.
 */
using System;
using System.Collections.Generic;
using System.Security.AccessControl;
using System.Security.Principal;
using Setup.CustomActions.Util.Wrappers;

namespace Setup.CustomActions.Util
{
    internal class ProtectedTempFile : IProtectedTempFile, IDisposable
    {
        private readonly ISessionWrapper sessionWrapper;
        private readonly IFileWrapper fileWrapper;
        private readonly IFileInfoWrapper fileInfoWrapper;

        public ProtectedTempFile(ISessionWrapper sessionWrapper, IAccessControlService accessControlService, Func<string, IFileInfoWrapper> fileInfoWrapperProvider, IPathWrapper pathWrapper, IFileWrapper fileWrapper, string content)
        {
            this.sessionWrapper = sessionWrapper;
            this.fileWrapper = fileWrapper;
            this.fileInfoWrapper = fileInfoWrapperProvider(pathWrapper.GetTempFileName());
            this.sessionWrapper?.WriteLog($"Created protected temp file: '{fileInfoWrapper.FullName}'");

            // Only these two rules end up in the ACL, because SetFileAccess replaces it and blocks
            // inheritance.
            var fileSystemAccessRuleForBuiltinAdmins = accessControlService.CreateFileSystemAccessRuleForFile(WellKnownSidType.BuiltinAdministratorsSid, FileSystemRights.FullControl, AccessControlType.Allow);
            var fileSystemAccessRuleForLocalSystem = accessControlService.CreateFileSystemAccessRuleForFile(WellKnownSidType.LocalSystemSid, FileSystemRights.FullControl, AccessControlType.Allow);
            var usersFileSystemAccessRules = new List<FileSystemAccessRule> { fileSystemAccessRuleForBuiltinAdmins, fileSystemAccessRuleForLocalSystem };
            accessControlService.SetFileAccess(fileInfoWrapper, usersFileSystemAccessRules);
            
            Write(content);
        }

        public string FullName => fileInfoWrapper.FullName;

        public void Dispose()
        {
            // Deletes through the wrapper. FullName is still readable afterwards, so the log line
            // can name the deleted file.
            fileInfoWrapper.Delete();
            this.sessionWrapper?.WriteLog($"Deleted protected temp file: '{fileInfoWrapper.FullName}'");
        }

        private void Write(string content)
        {
            fileWrapper.WriteAllText(fileInfoWrapper.FullName, content);
        }
    }
}
