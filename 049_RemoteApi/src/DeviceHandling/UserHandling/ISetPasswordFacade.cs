using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.DeviceHandling.UserHandling
{
    /// <summary>
    /// Password changes for device users, either returned per device or run as a background job.
    /// </summary>
    [ServiceContract]
    [Acm]
    public interface ISetPasswordFacade
    {
        /// <summary>
        /// Sets the root user password for each device.
        /// </summary>
        /// <param name="serverIdDto">The server the devices belong to.</param>
        /// <param name="devices">List of devices and passwords to set.</param>
        /// <param name="ct">cancelation token</param>
        Task<IList<PasswordResultDto>> SetRootUserPasswordAsync(ServerIdDto serverIdDto, IList<SetRootPasswordDto> devices, System.Threading.CancellationToken ct);

        /// <summary>
        /// Starts a job to set passwords on devices.
        /// </summary>
        /// <param name="deviceIds">The devices to set password for.</param>
        /// <param name="userName">The user to set password for.</param>
        /// <param name="password">The new password.</param>
        /// <param name="ct">cancelation token</param>
        Task StartSetPasswordJobAsync(IList<IdDto> deviceIds, string userName, string password, System.Threading.CancellationToken ct);
    }
}
