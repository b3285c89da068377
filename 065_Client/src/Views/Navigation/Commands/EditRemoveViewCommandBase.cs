/*
 * Base class for view commands that edit or remove views. CanExecute holds only when the base
 * CommandBase check passes and the parameter is a ViewFrame whose server's permission cache grants
 * CanEditViews.
 */
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Views;
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.ViewSettings;
using Client.Configuration.Server.UserPermission;
using Client.Views.Data;
using WindowsClientApi.Services.Views;
using Telvonex.UI.Mvvm;

namespace Client.Views.Navigation.Commands {
    public abstract class EditRemoveViewCommandBase : CommandBase {
        protected EditRemoveViewCommandBase( CommandOptions commandOptions, IViewCacheService viewCache, ICameraCacheService cameraCache, IViewFacade viewFacade,
            IViewService viewService, ICacheService cacheService )
            : base( commandOptions, viewCache, cameraCache, viewFacade, viewService, cacheService ) {}
        /// <summary>
        /// The &amp;&amp; short-circuits, so the permission cache is looked up only when the base
        /// check already allows the command.
        /// </summary>
        public override bool CanExecute( object parameter ) => base.CanExecute( parameter ) && CanEditOrRemoveView( parameter );

        private bool CanEditOrRemoveView( object parameter ) {
            if (!(parameter is ViewFrame viewFrame)) {
                return false;
            }

            // No exception is caught here, so whatever GetCache throws for a server with no cache
            // propagates out of CanExecute.
            var userPermissionCache = CacheService.GetCache<IUserPermissionCache>(viewFrame.ServerId);
            if (!userPermissionCache.Permissions.CanEditViews) {
                return false;
            }

            return true;
        }
    }
}
