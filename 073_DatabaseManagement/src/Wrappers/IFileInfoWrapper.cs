/*
 * File-object operations behind an interface: existence and length, deletion, creation, refresh,
 * text reading and Windows access control.
 */
using System.Runtime.Versioning;
using System.Security.AccessControl;

namespace DatabaseManagement.Wrappers;

public interface IFileInfoWrapper
{
    bool Exists { get; }

    long Length { get; }

    string FullName { get; }

    void Delete();

    [SupportedOSPlatform("windows")]
    void SetAccessControl(FileSecurity fileSecurity);

    Stream Create();

    void Refresh();

    StreamReader OpenText();
}
