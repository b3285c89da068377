using System.Collections.Generic;

namespace Client.Common.Cache.Devices
{
    /// <summary>
    /// Device ids that the user is allowed to access.
    /// </summary>
    public interface IDevicePrivilegeCacheService
    {
        IList<DeviceId> GetDeviceIdsWithAccess();
    }
}
