/*
 * Read-only drive properties: readiness, type, name, volume label, total size and free space.
 */
namespace DatabaseManagement.Wrappers;

public interface IDriveInfoWrapper
{
    bool IsReady { get; }

    DriveType DriveType { get; }

    string Name { get; }

    string VolumeLabel { get; }

    long TotalSize { get; }

    long AvailableFreeSpace { get; }
}
