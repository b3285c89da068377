/*
 * Wraps a DriveInfo so drive details can be read through IDriveInfoWrapper. It is built from a
 * drive name or an existing DriveInfo, and each property reads through to it.
 */
using System.IO;

namespace DatabaseManagement.Wrappers;

internal class DriveInfoWrapper : IDriveInfoWrapper
{
    private readonly DriveInfo driveInfo;

    public DriveInfoWrapper(string driveName)
    {
        driveInfo = new DriveInfo(driveName);
    }

    public DriveInfoWrapper(DriveInfo driveInfo)
    {
        this.driveInfo = driveInfo;
    }

    public bool IsReady => driveInfo.IsReady;
    public DriveType DriveType => driveInfo.DriveType;
    public string Name => driveInfo.Name;
    public string VolumeLabel => driveInfo.VolumeLabel;
    /// <summary>
    /// TotalSize and AvailableFreeSpace throw if the drive is not ready, so check IsReady first.
    /// </summary>
    public long TotalSize => driveInfo.TotalSize;
    public long AvailableFreeSpace => driveInfo.AvailableFreeSpace;
}
