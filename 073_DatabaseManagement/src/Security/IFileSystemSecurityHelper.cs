using DatabaseManagement.Wrappers;

namespace DatabaseManagement.Security;

/// <summary>
/// Limits a file to the current user before a secret is written to it.
/// </summary>
public interface IFileSystemSecurityHelper
{
    void RestrictFileAccessToCurrentUser(IFileInfoWrapper file);
}
