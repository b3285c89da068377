/*
 * Creates drive wrappers, either for one given path or for every drive that DriveInfo.GetDrives
 * reports, so callers use IDriveInfoWrapper instead of DriveInfo.
 */
using DatabaseManagement.Wrappers;
using System.IO;
using System.Linq;

namespace DatabaseManagement.FileSystem
{
    internal class DriveInfoFactory : IDriveInfoFactory
    {
        public IDriveInfoWrapper GetDriveInfo(string drivePath)
        {
            return new DriveInfoWrapper(drivePath);
        }

        public IDriveInfoWrapper[] GetDrives()
        {
            return DriveInfo.GetDrives().Select(driveInfo => new DriveInfoWrapper(driveInfo)).ToArray();
        }
    }
}
