using DatabaseManagement.Wrappers;

namespace DatabaseManagement.FileSystem;

/// <summary>
/// Makes drive wrappers for a path, or for every drive of the machine.
/// </summary>
public interface IDriveInfoFactory
{
    IDriveInfoWrapper GetDriveInfo(string drivePath);

    IDriveInfoWrapper[] GetDrives();
}
