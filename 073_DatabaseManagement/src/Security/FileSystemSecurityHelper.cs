using System.Security.AccessControl;
using System.Security.Principal;
using DatabaseManagement.Wrappers;

namespace DatabaseManagement.Security;

/// <summary>
/// Windows: an ACL with full control for the current user only, inheritance removed. Elsewhere:
/// mode 0600.
/// </summary>
internal class FileSystemSecurityHelper : IFileSystemSecurityHelper
{
    public void RestrictFileAccessToCurrentUser(IFileInfoWrapper file)
    {
        if (OperatingSystem.IsWindows())
        {
            var fileSecurity = new FileSecurity();
            fileSecurity.SetAccessRuleProtection(isProtected: true, preserveInheritance: false);
            fileSecurity.AddAccessRule(new FileSystemAccessRule(WindowsIdentity.GetCurrent().User!, FileSystemRights.FullControl, AccessControlType.Allow));
            file.SetAccessControl(fileSecurity);
            return;
        }

        File.SetUnixFileMode(file.FullName, UnixFileMode.UserRead | UnixFileMode.UserWrite);
    }
}
