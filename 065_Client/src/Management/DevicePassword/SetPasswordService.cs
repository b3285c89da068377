/*
 * Starts device password jobs through the facade. SetPasswordAsync starts one job covering every
 * given device with a single user name and password. SetPasswordIndividualUsersAsync starts a
 * separate job for each entry, addressed to that entry's server and device.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Client.Common;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.UserHandling;

namespace Client.Management.DevicePassword
{
	class SetPasswordService : ISetPasswordService
	{
		private readonly ISetPasswordFacade setPasswordFacade;
		
		public SetPasswordService(ISetPasswordFacade setPasswordFacade)
		{
			this.setPasswordFacade = setPasswordFacade;
		}

		public async Task SetPasswordAsync(IList<IdDto> deviceIds, string userName, string password, CancellationToken ct)
		{
			Parameter.RequiresNotNull(deviceIds);
			Parameter.Requires(deviceIds.Any());

			var setPasswordJobTask = setPasswordFacade.StartSetPasswordJobAsync(deviceIds, userName, password, ct);
			await TaskEx.WhenAll(new[] { setPasswordJobTask });
		}

		public async Task SetPasswordIndividualUsersAsync(IEnumerable<UserAndDeviceIdDto> users, CancellationToken ct)
		{
			Parameter.RequiresNotNull(users);

			// Passwords differ per entry, so each device gets its own job.
			foreach (var user in users)
			{
				// Jobs are awaited one after another; if one throws, the entries after it are not
				// started. An empty sequence starts no job.
				await setPasswordFacade.StartSetPasswordJobAsync(new List<IdDto> { new IdDto(user.ServerId, user.DeviceId) }, user.User.UserName, user.User.Password, ct);
			}
		}
	}
}
