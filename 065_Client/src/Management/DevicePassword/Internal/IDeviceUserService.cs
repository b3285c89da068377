using Telvonex.UI.Mvvm;
using System.Collections.Generic;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.UserHandling;

namespace Client.Management.DevicePassword.Internal
{
    /// <summary>
    /// Device user operations that also show progress or error views on the given owner.
    /// </summary>
    public interface IDeviceUserService
    {
        /// <summary>
        /// Fetches the device users for some devices but handles progress view.
        /// </summary>
        Task<IList<DeviceUsersDto>> TryGetDeviceUsersAsync(IViewModelBase owner, IEnumerable<IdDto> deviceIds);

        /// <summary>
        /// Adds a user to devices but handles error views.
        /// </summary>
        Task AddUserAsync(IViewModelBase owner, IEnumerable<IdDto> deviceIds, UserDto user);

        /// <summary>
        /// Sets the password to some existing device user but handles error views.
        /// </summary>
        Task SetPasswordAsync(IViewModelBase owner, IList<IdDto> deviceIds, string userName, string password);

        /// <summary>
        /// Removes the named user from every listed device.
        /// </summary>
        Task RemoveUserAsync(IViewModelBase owner, IEnumerable<IdDto> deviceIds, string userName);

        /// <summary>
        /// Adds a user of its own on each device, one job per user.
        /// </summary>
        Task AddUsersAsync(IViewModelBase owner, IEnumerable<UserAndDeviceIdDto> users);

        /// <summary>
        /// Removes a user of its own from each device, one job per user name.
        /// </summary>
        Task RemoveUsersAsync(IViewModelBase owner, IEnumerable<UserNameAndDeviceIdDto> users);

        /// <summary>
        /// Returns one flag per device, which callers may pair with deviceIds by index.
        /// </summary>
        Task<IReadOnlyList<bool>> IsPtzAvailableAsync(IViewModelBase owner, IList<IdDto> deviceIds);
    }
}
