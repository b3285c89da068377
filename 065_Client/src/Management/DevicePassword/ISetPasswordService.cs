/*
 * Sets device passwords asynchronously with cancellation, either with one user name and password
 * across many devices or with per-user credentials paired with device ids.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;

namespace Client.Management.DevicePassword
{
    public interface ISetPasswordService
    {
        Task SetPasswordAsync(IList<IdDto> deviceIds, string userName, string password,
            CancellationToken ct);

        /// <summary>
        /// Sets each user's own password on its device.
        /// </summary>
        Task SetPasswordIndividualUsersAsync(IEnumerable<WindowsClientApi.DeviceHandling.UserHandling.UserAndDeviceIdDto> users, CancellationToken ct);
    }
}
