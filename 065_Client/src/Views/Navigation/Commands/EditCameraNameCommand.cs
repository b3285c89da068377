/*
 * Renames a camera after the user confirms an edit dialog. CanExecute enables the command only for
 * a CameraModel whose ServerId is not empty and whose server's permission cache grants
 * CanManageCameras. Execute passes the parameter to ExecuteAsync, which clones the camera and
 * builds a dialog view model from the clone through the injected factory. It then shows the
 * dialog, and on confirmation sends the new name through the camera name service while a progress
 * display runs. Afterwards it returns keyboard focus to the owner.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Views;
using Client.Common.Cameras.Data;
using Client.Configuration.Cameras.ViewSettings;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using Client.Tabs;
using Client.Views.Data;
using WindowsClientApi.Services.Views;

namespace Client.Views.Navigation.Commands {
    public class EditCameraNameCommand : CommandBase {
        private readonly ICameraNameService cameraNameService;
        private readonly Func<CameraModel, CameraViewFrameDialogViewModel> cameraViewFrameDialogViewModelProvider;
        private readonly IProgressService progressService;

        public EditCameraNameCommand( CommandOptions commandOptions, IViewCacheService viewCache, ICameraCacheService cameraCache, IViewFacade viewFacade, IViewService viewService,
            ICameraNameService cameraNameService, ICacheService cacheService, Func<CameraModel, CameraViewFrameDialogViewModel> cameraViewFrameDialogViewModelProvider, IProgressService progressService )
            : base( commandOptions, viewCache, cameraCache, viewFacade, viewService, cacheService ) {
            this.cameraViewFrameDialogViewModelProvider = cameraViewFrameDialogViewModelProvider;
            this.cameraNameService = cameraNameService;
            this.progressService = progressService;
        }

        /// <summary>
        /// The async work is not awaited here. The returned task goes to FailOnFaulted, and a
        /// parameter that is not a CameraModel arrives as null.
        /// </summary>
        public override void Execute( object parameter ) => ExecuteAsync( parameter as CameraModel ).FailOnFaulted();

        public override bool CanExecute( object parameter ) {
            if( parameter is CameraModel camera ) {
                try {
                    var serverId = camera.ServerId;
                    // An empty server id has no permission cache to consult, so the command is
                    // disabled before any lookup.
                    if( serverId == ServerId.Empty ) {
                        return false;
                    }

                    var userPermissionCache = this.CacheService.GetCache<IUserPermissionCache>( serverId );
                    return userPermissionCache.Permissions.CanManageCameras;

                } catch( CacheNotFoundException ex ) {
                    Log.Debug( $"Failed to get cache {ex.Message}" );
                    return false;
                }
            } else {
                return false;
            }
            
        }
        
        private async Task ExecuteAsync( CameraModel camera ) {
            PageTelemetry.CommandExecuted( this );

            // The dialog view model and the name assignment below work on this clone, not on the
            // instance that was passed in.
            var clonedCamera = (CameraModel)camera.Clone();


            var viewModel = cameraViewFrameDialogViewModelProvider( clonedCamera );
            var result = this.ViewService.ShowDialog<EditCameraViewFrameDialog>( this.Owner, viewModel );

            // ShowDialog returns a nullable bool, so only an explicit true continues. False or
            // null ends the method with no rename.
            if( result == true ) {
                clonedCamera.Name = viewModel.CameraName;

                await this.progressService.ShowProgressAsync<ChangeNameResult>( this.Owner, async ( model, ct ) => {
                    model.Title = Resources.Views_Edit_CameraView;
                    model.Message = Resources.EditViewCommand_Changing_Camera_Name;

                    // A null Id is sent as its default value. The ChangeNameResult returned here
                    // is awaited but not used afterwards.
                    return await this.cameraNameService.ChangeNameAsync( clonedCamera.Id.GetValueOrDefault(), viewModel.CameraName, (Guid)clonedCamera.ServerId );
                } );

                // Focus goes back to the owner only after the progress display's work has
                // finished.
                Keyboard.Focus( this.Owner );
                Owner.Focus();
            }
        }

    }
}
