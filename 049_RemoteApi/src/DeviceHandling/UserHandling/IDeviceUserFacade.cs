using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using WindowsClientApi.Common;

namespace WindowsClientApi.DeviceHandling.UserHandling
{
    [ServiceContract]
    [Acm]
    public interface IDeviceUserFacade
    {
        /// <summary>
        /// Returns users per device for the given device ids.
        /// </summary>
        Task<IList<DeviceUsersDto>> GetUsersAsync(IEnumerable<IdDto> deviceIds);

        /// <summary>
        /// Starts a job and returns when it is started, not when users are added.
        /// </summary>
        /// <summary>The users of each device, with the result of asking it.</summary>
        Task<IReadOnlyList<DeviceUsersDto>> GetUsersAsync(IReadOnlyList<IdDto> deviceIds, System.Threading.CancellationToken ct);

        Task StartAddUserJobAsync(IEnumerable<IdDto> deviceIds, UserDto user);

        Task StartRemoveUserJobAsync(IEnumerable<IdDto> deviceIds, string userName);


        /// <summary>
        /// Only acts on devices that still use an insecure default password; the job can be
        /// cancelled through ct.
        /// </summary>
        Task StartSetPasswordJobOnInsecureDevicesAsync(IEnumerable<IdDto> deviceIds, string password, System.Threading.CancellationToken ct);

        /// <summary>
        /// The password rules of each device.
        /// </summary>
        Task<IReadOnlyList<DevicePasswordPolicyDto>> GetPasswordPoliciesAsync(IReadOnlyList<IdDto> deviceIds, System.Threading.CancellationToken ct);

        /// <summary>
        /// Creates the administrator user on devices that have none; one result per device.
        /// </summary>
        Task<IReadOnlyList<OperationResultDto>> CreateRootUserAsync(IReadOnlyList<IdDto> deviceIds, string password, string userName, System.Threading.CancellationToken ct);
    }
}
