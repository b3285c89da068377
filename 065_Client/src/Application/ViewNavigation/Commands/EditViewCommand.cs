/*
 * Lets the user edit a view frame, picking the editing path by the frame's runtime type, and then
 * sends the change to the selected server. Execute starts ExecuteAsync, which logs the action and
 * dispatches to one helper per frame type. Grid views are handed to the view frame service. All
 * other types open a dialog on a copy of the frame, so cancelling leaves the displayed frame
 * untouched. A remote call follows only when the dialog returns true, and every call targets
 * SelectedServerId. Camera edits rename the camera through the camera name service inside a
 * progress dialog; other edits go through LiveViewRemoteService.EditViewAsync.
 */
namespace Client.Application.ViewNavigation.Commands
{
    using DtoDOConverter = Client.LiveView.Views.Data.DtoDOConverter;
    using ILiveViewRemoteService = Client.LiveView.WorkspaceLiveView.ILiveViewRemoteService;
    using System;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;

    using Client.Common;
    using Client.Common.Cache;
    using Client.Common.Cameras;
    using Client.Common.Cameras.Data;
    using Client.Common.Cameras.Process;
    using Client.Common.UI.Controls.ServerSelection;
    using Client.Configuration;
    using Client.Configuration.Cameras.ViewSettings;
    using Client.Configuration.Rules.ButtonHandling;
    using Client.LiveView.Views.Data;
    using Client.LiveView.Views.Process;
    using Client.LiveView.WorkspaceLiveView;
    using Client.Properties;

    using WindowsClientApi.Common;
    using Client.Views.Navigation;
    using CommonResources = Client.Properties.Resources;
    using ViewFrame = LiveView.Views.Data.ViewFrame;

    /// <summary>
    /// The EditViewCommand class.
    /// </summary>
    public class EditViewCommand : EditRemoveViewCommandBase
    {
        /// <summary>
        /// Builds the map dialog's view model from a MapViewFrameDialogInfo holding a copy of the
        /// frame and its server id.
        /// </summary>
        private readonly Func<MapViewFrameDialogInfo, IMapViewFrameDialogViewModel> mapViewFrameDialogViewModelProvider;
        private readonly IButtonConfigurationService buttonService;
        private readonly IViewFrameService viewFrameService;
        /// <summary>
        /// Supplies the server selection view model shown inside the salvo dialog.
        /// </summary>
        private readonly DialogServerSelectionViewModelProvider serverSelectionViewModelProvider;
        private readonly ICameraNameService cameraNameService;
        private readonly IViewService viewService;
        /// <summary>
        /// Builds the camera dialog's view model from the camera of the copied frame; the dialog's
        /// CameraName is read back as the new name.
        /// </summary>
        private readonly Func<CameraModel, CameraViewFrameDialogViewModel> cameraViewFrameDialogViewModelProvider;
        private readonly Func<IGroupViewFrameDialogViewModel> groupViewModelProvider;
        /// <summary>
        /// Shows the progress dialog that wraps the camera rename and turns known exception types
        /// into user messages.
        /// </summary>
        private readonly IProgressService progressService;

        /// <summary>
        /// Initializes a new instance of the <see cref="EditViewCommand"/> class.
        /// </summary>
        /// <param name="commandOptions">The command options.</param>
        /// <param name="serverSelectionService">The server selection service.</param>
        /// <param name="cacheService">The cache service.</param>
        /// <param name="liveViewRemoteService">The live view remote service.</param>
        /// <param name="viewService">The view service.</param>
        /// <param name="mapViewModelProvider">The map view model provider.</param>
        public EditViewCommand(
            CommandOptions commandOptions, 
            IServerSelectionService serverSelectionService,
            ICacheService cacheService, 
            ILiveViewRemoteService liveViewRemoteService, 
            IViewService viewService,
            Func<MapViewFrameDialogInfo, IMapViewFrameDialogViewModel> mapViewModelProvider,
            IButtonConfigurationService buttonService,
            IViewFrameService viewFrameService,
            DialogServerSelectionViewModelProvider serverSelectionViewModelProvider,
            ICameraNameService cameraNameService,
            Func<CameraModel, CameraViewFrameDialogViewModel> cameraViewFrameDialogViewModelProvider,
            Func<IGroupViewFrameDialogViewModel> groupViewModelProvider,
            IProgressService progressService)
            : base(commandOptions, serverSelectionService, cacheService, liveViewRemoteService, viewService)
        {
            this.mapViewFrameDialogViewModelProvider = mapViewModelProvider;
            this.cameraViewFrameDialogViewModelProvider = cameraViewFrameDialogViewModelProvider;
            this.groupViewModelProvider = groupViewModelProvider;
            this.buttonService = buttonService;
            this.viewFrameService = viewFrameService;
            this.serverSelectionViewModelProvider = serverSelectionViewModelProvider;
            this.cameraNameService = cameraNameService;
            this.viewService = viewService;
            this.progressService = progressService;
        }

        /// <summary>
        /// The execute.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        public override void Execute(object parameter)
        {
            // ExecuteAsync is not awaited here, so Execute returns as soon as the first await
            // yields; a fault, including the NotImplementedException for unsupported frame types,
            // is left to FailOnFaulted.
            ExecuteAsync(parameter).FailOnFaulted();
        }

        /// <summary>
        /// The can execute.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <returns>
        /// True when the command can execute...
        /// </returns>
        public override bool CanExecute(object parameter)
        {
            // Only view frames with edit access qualify; null, tree items and other objects give
            // false.
            return parameter is ViewFrame && ((ViewFrame)parameter).HasEditAccess;
        }

        private async Task ExecuteAsync(object parameter)
        {
            // The type checks run in order and stop at the first match; a frame type that matches
            // none of them throws.
            PageTelemetry.CommandExecuted(this);
            if (parameter is CameraViewFrame)
            {
                Log.Info("ControlEvent - Edit camera view");
                await EditCameraViewAsync(parameter as CameraViewFrame);
            }
            else if (parameter is GridViewFrame)
            {
                Log.Info("ControlEvent - Edit grid view");
                // Grid editing is delegated whole, with the host view model as context and null as
                // the third argument.
                await viewFrameService.EditAsync(parameter as GridViewFrame, HostViewModel, null);
            }
            else if (parameter is SequenceViewFrame)
            {
                Log.Info("ControlEvent - Edit salvo view");
                await EditSalvoViewAsync(parameter as SequenceViewFrame);
            }
            else if (parameter is MapViewFrame)
            {
                Log.Info("ControlEvent - Edit map view");
                await EditMapViewAsync(parameter as MapViewFrame);
            }
            else if (parameter is WebpageViewFrame)
            {
                Log.Info("ControlEvent - Edit webpage view");
                await EditWebpageViewAsync(parameter as WebpageViewFrame);
            }
            else if (parameter is GroupViewFrame)
            {
                Log.Info("ControlEvent - Edit group view");
                await EditGroupViewAsync(parameter as GroupViewFrame);
            }
            else
            {
                throw new NotImplementedException("Editing this kind of view frame is not yet implemented.");
            }

            // Hacky, since "Edit" is typically invoked from a ContextMenu, which probably has 
            // had focus somewhere before opening. Further, the result of a dialog's closing 
            // appears to change from the context menu to the parent panel.
            // Focus must be proceed first.
            Keyboard.Focus(Owner);
            Owner.Focus();
        }

        /// <summary>
        /// Works on a clone, so the original frame keeps its name unless the server accepts the
        /// change. The new name is taken from the dialog's CameraName only after a true result.
        /// </summary>
        private async Task EditCameraViewAsync(CameraViewFrame cameraViewFrame)
        {
            var editCameraViewFrame = (CameraViewFrame)cameraViewFrame.Clone();
            var cameraViewFrameDialogViewModel = this.cameraViewFrameDialogViewModelProvider.Invoke(editCameraViewFrame.Camera);
            
            var dialogResult = this.viewService.ShowDialog<EditCameraViewFrameDialog>(
                Owner, 
                cameraViewFrameDialogViewModel);

            if (dialogResult == true)
            {
                editCameraViewFrame.Name = cameraViewFrameDialogViewModel.CameraName;

                // The registered messages decide what the user sees if the lambda throws: a
                // missing camera id or camera, or a server concurrency conflict, shows the
                // cannot-update message, and a communication failure shows the communication
                // error.
                await this.progressService.ShowProgressAsync(this.Owner, async (model, ct) =>
                    {
                        model.Title = CommonResources.Views_Edit_CameraView;
                        model.Message = Resources.EditViewCommand_Changing_camera_name;
                        model.AddErrorMessage<NullReferenceException>(Resources.EditViewCommand_Camera_name_cannot_be_updated);
                        model.AddErrorMessage<ServerConcurrencyException>(Resources.EditViewCommand_Camera_name_cannot_be_updated);
                        model.AddErrorMessage<CommunicationException>(Resources.EditViewCommand_Communication_error);

                        CameraId cameraId;
                        // A frame without a camera id is treated like a missing camera: the thrown
                        // NullReferenceException maps to the cannot-update message.
                        if (!editCameraViewFrame.CameraId.HasValue)
                        {
                            throw new NullReferenceException();
                        }

                        // The lookup uses the selected server's camera cache. Its result is used
                        // only to check that the camera is still known before renaming.
                        cameraId = new CameraId((int)editCameraViewFrame.CameraId, editCameraViewFrame.CameraServerId);
                        CameraModel cameraModel = this.CacheService.GetCache<ICameraCache>(SelectedServerId).FindById(cameraId);

                        if (cameraModel == null)
                        {
                            throw new NullReferenceException();
                        }

                        // The rename uses the frame's own camera id and camera server id, not the
                        // cache entry. Its result is returned to the progress service.
                        return await this.cameraNameService.ChangeNameAsync(
                            editCameraViewFrame.CameraId.GetValueOrDefault(),
                            editCameraViewFrame.Name,
                            (Guid)editCameraViewFrame.CameraServerId);
                    });
            }
        }

        /// <summary>
        /// The salvo dialog gets a clone of the sequence frame, the selected server's accessible
        /// cameras, and the non-camera, non-group layout items of that server's root view as its
        /// choices.
        /// </summary>
        private async Task EditSalvoViewAsync(SequenceViewFrame sequenceViewFrame)
        {
            var cameraCache = this.CacheService.GetCache<ICameraCache>(SelectedServerId);
            var viewCache = this.CacheService.GetCache<IViewCache>(SelectedServerId);
            var serverSelectionControlParameters = new ServerSelectionControlParameters(SelectedServerId, false, false);
            var dialog = new SalvoViewFrameDialog(this.ViewService)
            {
                Owner = Owner,
                Title = Properties.Resources.SalvoViewFrameDialog_EditTitle,
                SequenceViewFrame = (SequenceViewFrame)sequenceViewFrame.Clone(),
                CameraCollectionView = cameraCache.AccessibleCameras,
                ViewsCollectionView = viewCache.RootViewFrame.AccessibleNonCameraAndGroupViewFrameLayoutItems,
                ServerSelectionViewModel = this.serverSelectionViewModelProvider.Invoke(serverSelectionControlParameters)
            };
        
            // The dialog is shown directly rather than through the view service; only a true
            // result sends the edited copy back as a DTO.
            var dialogResult = dialog.ShowDialog();
            if (dialogResult == true)
            {
                var sequenceViewFrameDto = DtoDOConverter.ConvertToDto(dialog.SequenceViewFrame);
                await LiveViewRemoteService.EditViewAsync(sequenceViewFrameDto, SelectedServerId);
            }
        }

        /// <summary>
        /// The map dialog is owned by HostViewModel rather than Owner.
        /// </summary>
        private async Task EditMapViewAsync(MapViewFrame mapViewFrame)
        {
            var viewModel = SetupEditMapDialogViewModel(mapViewFrame);

            var dialogResult = ViewService.ShowDialog<MapViewFrameDialog>(
                HostViewModel, 
                viewModel);

            if (dialogResult == true)
            {
                var mapViewFrameDto = DtoDOConverter.ConvertToDto(viewModel.MapViewFrame);
                // The view is saved before the button map bindings are updated. If saving throws,
                // the binding update is skipped.
                await LiveViewRemoteService.EditViewAsync(mapViewFrameDto, SelectedServerId);
                await this.buttonService.UpdateMapPositionsAsync(viewModel.ButtonMapBindingUpdate, SelectedServerId);
            }
        }

        private IMapViewFrameDialogViewModel SetupEditMapDialogViewModel(MapViewFrame mapViewFrame)
        {
            // The dialog edits a clone, while the server id comes from the original frame.
            var info = new MapViewFrameDialogInfo((MapViewFrame)mapViewFrame.Clone(), mapViewFrame.ServerId);
            var viewModel = this.mapViewFrameDialogViewModelProvider.Invoke(info);
            viewModel.Title = CommonResources.MapViewFrameDialog_EditTitle;

            return viewModel;
        }

        private async Task EditWebpageViewAsync(WebpageViewFrame webpageViewFrame)
        {
            var dialog = new WebpageViewFrameDialog
            {
                Owner = Owner,
                Title = Properties.Resources.WebpageViewFrameDialog_EditTitle,
                // The dialog edits the Views.Data frame; its name and address are carried back into a clone of this frame.
                WebpageViewFrame = new global::Client.Views.Data.WebpageViewFrame { Name = webpageViewFrame.Name, Uri = webpageViewFrame.Uri }
            };
            var dialogResult = dialog.ShowDialog();
            if (dialogResult == true)
            {
                // Starting from a clone of the original keeps every other property of the frame;
                // only Name and Uri are replaced with the dialog's values.
                var editedWebpageViewFrame = (WebpageViewFrame)webpageViewFrame.Clone();
                editedWebpageViewFrame.Name = dialog.WebpageViewFrame.Name;
                editedWebpageViewFrame.Uri = dialog.WebpageViewFrame.Uri;
                var webpageViewFrameDto = DtoDOConverter.ConvertToDto(editedWebpageViewFrame);
                await LiveViewRemoteService.EditViewAsync(webpageViewFrameDto, SelectedServerId);
            }
        }

        /// <summary>
        /// The group dialog edits only the name. It is preloaded from a clone, and the clone, with
        /// the new name, is what gets sent.
        /// </summary>
        private async Task EditGroupViewAsync(GroupViewFrame groupViewFrame)
        {
            var viewModel = this.groupViewModelProvider.Invoke();
            var editGroupViewFrame = (GroupViewFrame)groupViewFrame.Clone();
            viewModel.GroupName = editGroupViewFrame.Name;
            viewModel.Title = CommonResources.EditViewCommand_Edit_Group;

            // This dialog and the camera dialog are owned by Owner, unlike the map dialog.
            var dialogResult = viewService.ShowDialog<GroupViewFrameDialog>(
                Owner,
                viewModel);

            if (dialogResult == true)
            {
                editGroupViewFrame.Name = viewModel.GroupName;
                var groupViewFrameDto = DtoDOConverter.ConvertToDto(editGroupViewFrame);

                await LiveViewRemoteService.EditViewAsync(groupViewFrameDto, SelectedServerId);
            }
        }
    }
}
