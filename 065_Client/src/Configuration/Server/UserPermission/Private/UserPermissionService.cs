/*
 * Answers permission questions about the current user by reading each server's
 * IUserPermissionCache. Every check first waits for that cache's first flush, then applies a
 * selector to the cached TotalUserPermissionsDto. A check returns false when the server id is
 * empty or when no cache exists for that server.
 */
using System;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cache;
using System.Threading.Tasks;

namespace Client.Configuration.Server.UserPermission.Private
{
	public class UserPermissionService : IUserPermissionService
	{
		private readonly ICacheService cacheService;
		private readonly IServerInformationService serverInformationService;

		public UserPermissionService(ICacheService cacheService, IServerInformationService serverInformationService)
		{
			this.cacheService = cacheService;
			this.serverInformationService = serverInformationService;
		}

		public async Task<bool> CanManageSystemAsync(ServerId serverId)
		{
			return await CheckPermissionAsync(serverId, permissions => permissions.CanManageSystem);
		}

		public async Task<bool> CanAccessRecordedVideoAsync(ServerId serverId)
		{
			return await CheckPermissionAsync(serverId, permissions => permissions.CanAccessRecordedVideo);
		}

		/// <summary>
		/// Servers are checked one after another, each waiting for its own cache's first flush, and
		/// the loop stops at the first server that grants view editing; with no servers the result
		/// is false.
		/// </summary>
		public async Task<bool> CanEditViewsAsync()
		{
			foreach (var serverId in serverInformationService.GetAllServerIds())
			{
				if (await CheckPermissionAsync(serverId, permissions => permissions.CanEditViews))
				{
					return true;
				}
			}

			return false;
		}

		private async Task<bool> CheckPermissionAsync(
			ServerId serverId,
			Func<WindowsClientApi.Common.UserHandling.PrincipalIdentity.TotalUserPermissionsDto, bool> userPermissionProvider)
		{
			if (serverId == ServerId.Empty)
			{
				return false;
			}

			var userPermissionCache = cacheService.TryGetCache<IUserPermissionCache>(serverId);
			if (userPermissionCache == null)
			{
				return false;
			}

			// Without this wait, a newly built cache still holds NoPermissions from its
			// constructor, and the check would return false before the server's answer has
			// arrived.
			await userPermissionCache.WaitForFirstFlushAsync();
			return userPermissionProvider(userPermissionCache.Permissions);
		}
	}
}
