/*
 * Base for commands that edit or remove views. Its CanExecute additionally requires a selected
 * server and the CanEditViews permission from that server's permission cache. Unlike
 * AddViewCommandBase, it does not consult the parent folder's edit access.
 */
namespace Client.Application.ViewNavigation.Commands
{
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;

    using Client.Common.Cache;
    using Client.Configuration.Server.UserPermission;
    using Client.LiveView.WorkspaceLiveView;

    public abstract class EditRemoveViewCommandBase : CommandBase
    {
        protected EditRemoveViewCommandBase(
            CommandOptions commandOptions,
            IServerSelectionService serverSelectionService,
            ICacheService cacheService,
            ILiveViewRemoteService liveViewRemoteService,
            IViewService viewService) 
            : base(commandOptions, serverSelectionService, cacheService, liveViewRemoteService, viewService)
        {
        }

        public override bool CanExecute(object parameter)
        {
            return base.CanExecute(parameter) && this.CanEditOrRemoveView();
        }

        private bool CanEditOrRemoveView()
        {
            // Read once so the empty check and the cache lookup use the same value, since the
            // property queries the selection service on every access.
            ServerId serverId = this.SelectedServerId;
            if (serverId == ServerId.Empty)
            {
                // No server found for view.
                return false;
            }

            var userPermissionCache = this.CacheService.GetCache<IUserPermissionCache>(serverId);
            // The result depends only on the server-wide permission, not on the view being edited
            // or removed.
            return userPermissionCache.Permissions.CanEditViews;
        }
    }
}
