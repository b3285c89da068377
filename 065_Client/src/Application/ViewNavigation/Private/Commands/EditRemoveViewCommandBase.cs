/*
 * Base for commands that edit or remove views. It enables them only when the base checks pass, a
 * server is selected and that server's cached user permissions allow editing views.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Configuration.Server.UserPermission;
using Client.Common.Cache;
using Client.LiveView.WorkspaceLiveView;

namespace Client.Application.ViewNavigation.Private.Commands
{
	public abstract class EditRemoveViewCommandBase : CommandBase
	{
		protected EditRemoveViewCommandBase(
			CommandOptions commandOptions,
			IServerSelectionService serverSelectionService,
			ICacheService cacheService,
			ILiveViewRemoteService liveViewRemoteService,
			IViewService viewService) : base(commandOptions, serverSelectionService, cacheService, liveViewRemoteService, viewService)
		{
		}

		public override bool CanExecute(object parameter)
		{
			// The base check runs first, and the permission check runs only if it passes, because
			// && short-circuits.
			return base.CanExecute(parameter) && CanEditOrRemoveView();
		}

		private bool CanEditOrRemoveView()
		{
			ServerId serverId = SelectedServerId;
			// With no selected server there is no cache to ask, so the command is disabled at
			// once.
			if (serverId == ServerId.Empty)
			{
				return false;
			}

			IUserPermissionCache userPermissionCache = CacheService.GetCache<IUserPermissionCache>(serverId);
			// A single CanEditViews flag gates both editing and removing.
			if (!userPermissionCache.Permissions.CanEditViews)
			{
				return false;
			}

			return true;
		}		
	}
}
