/*
 * Edits an entry of the view navigation tree. The kind of edit depends on the concrete view-frame
 * type held by a LayoutItem. CanExecute overrides the inherited check without calling it: the
 * command is enabled only when the item's ViewFrame exists, is not the root frame, and reports
 * HasEditAccess. Camera views are renamed through a dialog and the camera name service. Grid,
 * sequence and map views open an editing tab in the currently selected tab group. Webpage and
 * group views edit a clone in a dialog and send it as a DTO through the view facade under a
 * progress display. Focus returns to the owner after each handled case.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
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
using Client.Views.Add;
using Client.Views.Add.Grid;
using Client.Views.Add.Map;
using Client.Views.Add.Sequence;
using Client.Views.Data;
using WindowsClientApi.Common;
using WindowsClientApi.Services.Views;

namespace Client.Views.Navigation.Commands {
    public class EditViewCommand : EditRemoveViewCommandBase {
        private readonly ICameraNameService cameraNameService;
        private readonly Func<CameraModel, CameraViewFrameDialogViewModel> cameraViewFrameDialogViewModelProvider;
        private readonly Func<IGroupViewFrameDialogViewModel> groupViewModelProvider;
        private readonly IProgressService progressService;
        private readonly Func<FolderViewFrame, LayoutItem, IAddGridTabViewModel> gridTabProvider;
        private readonly Func<FolderViewFrame, LayoutItem, IAddMapTabViewModel> mapTabProvider;
        private readonly Func<FolderViewFrame, LayoutItem, IAddSequenceTabViewModel> sequenceTabProvider;
        private readonly ITabService tabService;

        public EditViewCommand( CommandOptions commandOptions, IViewCacheService viewCache, ICameraCacheService cameraCache, IViewFacade viewFacade, IViewService viewService,
            ICameraNameService cameraNameService, ICacheService cacheService, Func<CameraModel, CameraViewFrameDialogViewModel> cameraViewFrameDialogViewModelProvider,
            Func<IGroupViewFrameDialogViewModel> groupViewModelProvider, IProgressService progressService, ITabService tabService,
            Func<FolderViewFrame, LayoutItem, IAddGridTabViewModel> gridTabProvider, Func<FolderViewFrame, LayoutItem, IAddMapTabViewModel> mapTabProvider,
            Func<FolderViewFrame, LayoutItem, IAddSequenceTabViewModel> sequenceTabProvider )
            : base( commandOptions, viewCache, cameraCache, viewFacade, viewService, cacheService ) {
            this.cameraViewFrameDialogViewModelProvider = cameraViewFrameDialogViewModelProvider;
            this.groupViewModelProvider = groupViewModelProvider;
            this.cameraNameService = cameraNameService;
            this.progressService = progressService;
            this.gridTabProvider = gridTabProvider;
            this.tabService = tabService;
            this.mapTabProvider = mapTabProvider;
            this.sequenceTabProvider = sequenceTabProvider;
        }

        public override void Execute( object parameter ) => ExecuteAsync( parameter ).FailOnFaulted();

        public override bool CanExecute( object parameter ) {
            if( parameter is LayoutItem layoutItem ) {
                // The root frame is excluded before its access flag is even read.
                if( layoutItem.ViewFrame is RootViewFrame ) {
                    return false;
                }

                // A null ViewFrame makes the null-conditional yield null, which ?? turns into
                // false.
                return layoutItem.ViewFrame?.HasEditAccess ?? false;
            }
            return false;
        }

        private async Task ExecuteAsync( object parameter ) {
            // Telemetry is recorded before the parameter type is checked, so a call with a
            // non-LayoutItem parameter is still counted.
            PageTelemetry.CommandExecuted( this );
            if( !(parameter is LayoutItem layoutItem) ) {
                return;
            }

            switch( layoutItem.ViewFrame ) {
                case CameraViewFrame cameraViewFrame:
                    Log.Info( "ControlEvent - Edit camera view" );
                    await EditCameraViewAsync( cameraViewFrame );
                    break;
                case GridViewFrame _:
                    Log.Info( "ControlEvent - Edit grid view" );
                    // The tab view models are built with a null FolderViewFrame and the layout
                    // item being edited. The new tab joins the selected tab's group, which
                    // requires SelectedTab to be set.
                    var gridTabViewModel = gridTabProvider.Invoke( null, layoutItem );
                    tabService.AddTab( gridTabViewModel, tabService.SelectedTab.TabGroupId, true );
                    break;
                case SequenceViewFrame _:
                    Log.Info( "ControlEvent - Edit salvo view" );
                    var sequenceTabViewModel = sequenceTabProvider.Invoke( null, layoutItem );
                    tabService.AddTab( sequenceTabViewModel, tabService.SelectedTab.TabGroupId, true );
                    break;
                case MapViewFrame _:
                    Log.Info( "ControlEvent - Edit map view" );
                    var mapViewModel = mapTabProvider.Invoke( null, layoutItem );
                    tabService.AddTab( mapViewModel, tabService.SelectedTab.TabGroupId, true );
                    break;
                case WebpageViewFrame webpageViewFrame:
                    Log.Info( "ControlEvent - Edit webpage view" );
                    await EditWebpageViewAsync( webpageViewFrame );
                    break;
                case GroupViewFrame groupViewFrame:
                    Log.Info( "ControlEvent - Edit group view" );
                    await EditGroupViewAsync( groupViewFrame );
                    break;
                default:
                    // Because this throw happens inside the async method, the exception ends up in
                    // the task given to FailOnFaulted, and the focus lines below are skipped.
                    throw new NotImplementedException( "Editing this kind of view frame is not yet implemented." );
            }

            // For dialog-based edits this runs after the awaited edit completes. For tab-based
            // edits it runs right after the tab is added.
            Keyboard.Focus( this.Owner );
            Owner.Focus();
        }

        private async Task EditCameraViewAsync( CameraViewFrame cameraViewFrame ) {

            // The dialog's view model is built from the clone's camera, so edits made in the
            // dialog do not reach the frame held by the layout item.
            var newCameraViewFrame = (CameraViewFrame)cameraViewFrame.Clone();

            var viewModel = cameraViewFrameDialogViewModelProvider( newCameraViewFrame.Camera );
            var result = this.ViewService.ShowDialog<EditCameraViewFrameDialog>( this.Owner, viewModel );

            if( result == true ) {
                
                // The clone is renamed, but beyond this it serves only as the source of the camera
                // id and server id below.
                newCameraViewFrame.Name = viewModel.CameraName;
                
                await this.progressService.ShowProgressAsync<ChangeNameResult>( this.Owner, async ( model, ct ) => {
                    model.Title = Resources.Views_Edit_CameraView;
                    model.Message = Resources.EditViewCommand_Changing_Camera_Name;
                    // Each exception type is paired with a message resource. Both null checks
                    // below throw NullReferenceException, so either failure reports the same
                    // cannot-be-updated message.
                    model.AddErrorMessage<NullReferenceException>( Resources.EditViewCommand_Camera_Name_Cannot_Be_Updated );
                    model.AddErrorMessage<ServerConcurrencyException>( Resources.EditViewCommand_Camera_Name_Cannot_Be_Updated );
                    model.AddErrorMessage<CommunicationException>( Resources.EditViewCommand_Communication_error );
                    
                    // A frame without a camera id cannot be renamed, so this is reported as a
                    // failure before any cache or service call.
                    if (newCameraViewFrame.CameraId == null) {
                        throw new NullReferenceException();
                    }

                    var cameraId = new CameraId(newCameraViewFrame.CameraId.Value, newCameraViewFrame.CameraServerId);
                    // The camera is looked up only to confirm it is in the cache. The found
                    // instance is not used afterwards.
                    var camera = this.CameraCache.FindCamera(cameraId);
                    if(camera == null) {
                        throw new NullReferenceException();
                    }
                   
                    // GetValueOrDefault always has a value here, because a null CameraId has
                    // already thrown above.
                    return await this.cameraNameService.ChangeNameAsync( newCameraViewFrame.CameraId.GetValueOrDefault(), viewModel.CameraName, (Guid)newCameraViewFrame.CameraServerId );

                } ); 
            }
        }

        private async Task EditWebpageViewAsync( WebpageViewFrame webpageViewFrame ) {
            var newViewFrame = (WebpageViewFrame)webpageViewFrame.Clone();

            // This dialog is constructed directly instead of going through ViewService. It edits
            // the clone, so cancelling leaves the original frame untouched.
            var dialog = new WebpageViewFrameDialog {
                Owner = Owner,
                Title = Resources.WebpageViewFrameDialog_EditTitle,
                WebpageViewFrame = newViewFrame
            };

            bool? result = dialog.ShowDialog();

            if( result != true ) {
                return;
            }

            // Edit access is checked on the original frame, and only after the user has confirmed
            // the dialog. A denial shows a message box, and nothing is sent.
            if( webpageViewFrame.HasEditAccess == false ) {
                ViewService.ShowMessageBox( Owner, Resources.NoPermissionToEditView, Resources.WebpageViewFrameDialog_EditTitle, MessageBoxButton.OK, MessageBoxImage.Hand );
                return;
            }

            await this.progressService.ShowProgressAsync( this.Owner, async ( model, ct ) => {
                model.Title = Resources.WebpageViewFrameDialog_EditTitle;
                model.Message = Resources.EditViewCommand_Changing_WebView;
                // Registering the base Exception type means any failure in the request below shows
                // the generic webpage-edit failure message.
                model.AddErrorMessage<Exception>( Resources.EditViewCommand_Changing_WebView_Failed );

                // The clone, as edited in the dialog, is what gets converted and sent.
                var viewDto = DtoConverter.Convert( newViewFrame );
                await this.ViewFacade.EditAsync( viewDto, ct );

            } );
        }

        private async Task EditGroupViewAsync( GroupViewFrame groupViewFrame ) {
            // Each edit gets a fresh view model from the factory, prefilled with the group's
            // current name and the edit title.
            var viewModel = groupViewModelProvider();
            var newViewFrame = (GroupViewFrame)groupViewFrame.Clone();
            viewModel.GroupName = newViewFrame.Name;
            viewModel.Title = Resources.EditViewCommand_Edit_Group;
            bool? result = this.ViewService.ShowDialog<GroupViewFrameDialog>( this.Owner, viewModel );

            if( result != true ) {
                return;
            }

            // As with webpage views, the permission check follows the confirmed dialog, so a user
            // without access still sees the dialog before being refused.
            if( groupViewFrame.HasEditAccess == false ) {
                ViewService.ShowMessageBox( Owner, Resources.NoPermissionToEditFolder, Resources.EditViewCommand_Edit_Group, MessageBoxButton.OK, MessageBoxImage.Hand );
                return;
            }


            await this.progressService.ShowProgressAsync( this.Owner, async ( model, ct ) => {
                model.Title = Resources.EditViewCommand_Edit_Group;
                model.Message = Resources.EditViewCommand_Changing_Folder_Name;
                model.AddErrorMessage<Exception>( Resources.EditViewCommand_Changing_Folder_Name_Failed );
                

                // The new name is copied to the clone only inside the progress callback, after
                // confirmation and the permission check, right before the DTO is built.
                newViewFrame.Name = viewModel.GroupName;
                var viewDto = DtoConverter.Convert( newViewFrame );
                await this.ViewFacade.EditAsync( viewDto, ct );

            } );

           
        }
    }
}
