using System;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Common.Cache.Permission
{
    /// <summary>
    /// The combined permissions of the current user.
    /// </summary>
    public interface IUserPermissionsCacheService
    {
        /// <summary>
        /// Raised when the combined permissions change.
        /// </summary>
        event EventHandler TotalPermissionsChanged;

        /// <summary>
        /// Read it only after IsPermissionsFlushed is true, because it may not be filled before
        /// then.
        /// </summary>
        TotalUserPermissionsDto TotalPermissions { get; }

        bool IsPermissionsFlushed { get; }

        void Start();
    }
}
