/*
 * Edits an existing view frame by checking its concrete type and routing it to the matching
 * editor, then sending the result to the server identified by the base class's SelectedServerId.
 * Camera, salvo, map and webpage editors give their dialog a Clone of the frame rather than the
 * frame itself. Only a dialog result of exactly true converts that edited copy to a DTO and passes
 * it to the remote service's EditViewAsync. Grid frames go straight to the view frame service. Map
 * edits also push updated button map positions after the view is saved.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Cameras;
using Client.Common.Cameras.Process;
using Client.Common.Cache;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Cameras.ViewSettings;
using Client.Configuration.Rules.ButtonHandling;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.LiveView.WorkspaceLiveView;
using Client.Properties;
using WindowsClientApi.Video.LiveViewLayout;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI;
using Client.Common;

namespace Client.Application.ViewNavigation.Private.Commands
{
    using DtoDOConverter = Client.LiveView.Views.Data.DtoDOConverter;
    using Settings = Client.Properties.Settings;
    /// <summary>
    /// Adds map dialog, button and view frame services to the dependencies that the shared
    /// edit/remove base class already holds.
    /// </summary>
    public class EditViewCommand : EditRemoveViewCommandBase
    {
        /// <summary>
        /// Provider for map view frame dialog viewmodels.
        /// </summary>
        private readonly Func<MapViewFrameDialogInfo, IMapViewFrameDialogViewModel> mapViewFrameDialogViewModelProvider;

        /// <summary>
        /// A service that provides access to button config.
        /// </summary>
        private readonly IButtonConfigurationService buttonService;

        /// <summary>
        /// A service that provides access to view functionality.
        /// </summary>
        private readonly IViewFrameService viewFrameService;

        /// <summary>
        /// Provider for <see cref="ServerSelectionViewModel"/>s to be used in dialogs.
        /// </summary>
        private readonly DialogServerSelectionViewModelProvider serverSelectionViewModelProvider;


        /// <summary>
        /// The cache, remote, view and server selection services go to the base class and are
        /// reached later through its members. The remaining four are kept here.
        /// </summary>
        public EditViewCommand(CommandOptions commandOptions,
            IServerSelectionService serverSelectionService,
            ICacheService cacheService,
            ILiveViewRemoteService liveViewRemoteService,
            IViewService viewService,
            Func<MapViewFrameDialogInfo, IMapViewFrameDialogViewModel> mapViewModelProvider,
            IButtonConfigurationService buttonService,
            IViewFrameService viewFrameService,
            DialogServerSelectionViewModelProvider serverSelectionViewModelProvider)
            : base(commandOptions, serverSelectionService, cacheService, liveViewRemoteService, viewService)
        {
            this.mapViewFrameDialogViewModelProvider = mapViewModelProvider;
            this.buttonService = buttonService;
            this.viewFrameService = viewFrameService;
            this.serverSelectionViewModelProvider = serverSelectionViewModelProvider;
        }


        /// <summary>
        /// The task from ExecuteAsync is not awaited. It is handed to FailOnFaulted, so Execute
        /// returns before the dialog closes or the server call finishes.
        /// </summary>
        public override void Execute(object parameter)
        {
            this.ExecuteAsync(parameter).FailOnFaulted();
        }

        /// <summary>
        /// These five types must stay in step with the branches of ExecuteAsync. A null parameter
        /// or any other type gives false even when the base check passes, which keeps the
        /// NotImplementedException branch unreachable through normal command binding.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            // Check if the type to edit is a known view frame type.
            return base.CanExecute(parameter)
                   && (parameter is CameraViewFrameDO
                   || parameter is GridViewFrameDO
                   || parameter is SalvoViewFrameDO
                   || parameter is MapViewFrameDO
                   || parameter is WebpageViewFrameDO);
        }


        /// <summary>
        /// Each branch logs a control event and then awaits its type-specific editor. The thrown
        /// exception is only reached if Execute is called with a parameter that CanExecute would
        /// reject.
        /// </summary>
        private async Task ExecuteAsync(object parameter)
        {
            if (parameter is CameraViewFrameDO)
            {
                Log .Info("ControlEvent - Edit camera view");
                await this.EditCameraViewAsync(parameter as CameraViewFrameDO);
            }
            else if (parameter is GridViewFrameDO)
            {
                Log .Info("ControlEvent - Edit grid view");
                // Grid editing is handled entirely by the view frame service with the host view
                // model as context. No dialog or remote call is made in this class.
                await this.viewFrameService.EditAsync(parameter as GridViewFrameDO, this.HostViewModel, null);
            }
            else if (parameter is SalvoViewFrameDO)
            {
                Log .Info("ControlEvent - Edit salvo view");
                await this.EditSalvoViewAsync(parameter as SalvoViewFrameDO);
            }
            else if (parameter is MapViewFrameDO)
            {
                Log .Info("ControlEvent - Edit map view");
                await this.EditMapViewAsync(parameter as MapViewFrameDO);
            }
            else if (parameter is WebpageViewFrameDO)
            {
                Log .Info("ControlEvent - Edit webpage view");
                await this.EditWebpageViewAsync(parameter as WebpageViewFrameDO);
            }
            else
            {
                throw new NotImplementedException("Editing this kind of view frame is not yet implemented.");
            }
        }

        /// <summary>
        /// Builds the camera dialog directly. It uses the current owner window and the accessible
        /// cameras of the selected server.
        /// </summary>
        private async Task EditCameraViewAsync(CameraViewFrameDO cameraViewFrame)
        {
            var dlg = new CameraViewFrameDialog();
            dlg.Owner = this.Owner;
            dlg.Title = Resources.Views_Edit_CameraView;
            var cameraCache = this.CacheService.GetCache<ICameraCache>(SelectedServerId);

            // The dialog edits a copy, so Cancel leaves the caller's frame object as it was.
            dlg.CameraViewFrame = (CameraViewFrameDO)cameraViewFrame.Clone();
            dlg.ComboBoxCameras.ItemsSource = cameraCache.AccessibleCameras;

            // Set the default value depending on whether the name is equal to the camera name.
            dlg.NameChangedByUser = cameraViewFrame.CameraInfo == null || cameraViewFrame.Name != cameraViewFrame.CameraInfo.Name;
            bool? dresult = dlg.ShowDialog();

            // ShowDialog returns a nullable bool. Both false and null skip saving, so only a
            // confirmed dialog reaches the server.
            if (dresult == true)
            {
                CameraViewFrameDto editCameraViewFrame = DtoDOConverter.ConvertToDto(dlg.CameraViewFrame);
                await this.LiveViewRemoteService.EditViewAsync(editCameraViewFrame, SelectedServerId);
            }
        }

        /// <summary>
        /// Salvo editing needs both caches for the selected server. Cameras and existing views can
        /// both be chosen as salvo contents.
        /// </summary>
        private async Task EditSalvoViewAsync(SalvoViewFrameDO salvoViewFrame)
        {
            var cameraCache = this.CacheService.GetCache<ICameraCache>(SelectedServerId);
            var viewCache = this.CacheService.GetCache<IViewCache>(SelectedServerId);
            var serverSelectionParameters = new ServerSelectionControlParameters(this.SelectedServerId,false);
            var dlg = new SalvoViewFrameDialog(this.ViewService);
            dlg.Owner = this.Owner;
            dlg.Title = Resources.SalvoViewFrameDialog_EditTitle;
            dlg.SalvoViewFrameDO = (SalvoViewFrameDO)salvoViewFrame.Clone();
            dlg.CameraCollectionView = cameraCache.AccessibleCameras;
            // Views come from the root of the view cache's layout tree, so the dialog lists what
            // that server currently knows about.
            dlg.ViewsCollectionView = viewCache.ViewRoot.LayoutItems;
            // A fresh server selection view model is created for each dialog from parameters
            // seeded with the selected server id.
            dlg.ServerSelectionViewModel = this.serverSelectionViewModelProvider.Invoke(serverSelectionParameters);
            bool? dresult = dlg.ShowDialog();

            if (dresult == true)
            {
                SalvoViewFrameDto editSalvoViewFrame = DtoDOConverter.ConvertToDto(dlg.SalvoViewFrameDO);
                await this.LiveViewRemoteService.EditViewAsync(editSalvoViewFrame, this.SelectedServerId);
            }
        }

        /// <summary>
        /// Unlike the other editors, the map dialog is opened through ViewService with a view
        /// model, not by constructing a window here.
        /// </summary>
        private async Task EditMapViewAsync(MapViewFrameDO mapViewFrame)
        {
            var viewModel = this.SetupEditMapDialogViewModel(mapViewFrame);
            bool? dialogResult = this.ViewService.ShowDialog<MapViewFrameDialog>(this.HostViewModel, viewModel);
            if (dialogResult == true)
            {
                MapViewFrameDto editMapViewFrame = DtoDOConverter.ConvertToDto(viewModel.MapViewFrame);
                // The view is saved before button positions are updated. If EditViewAsync throws,
                // the await stops the method and the position update is never sent.
                await this.LiveViewRemoteService.EditViewAsync(editMapViewFrame, this.SelectedServerId);

                // update the (potential) changed positions
                await this.buttonService.UpdateMapPositionsAsync(viewModel.ButtonMapBindingUpdate, this.SelectedServerId);
            }
        }

        /// <summary>
        /// Builds the map dialog view model from a cloned frame plus application settings and the
        /// owner window. It then sets the edit title and the selected server's accessible cameras.
        /// </summary>
        private IMapViewFrameDialogViewModel SetupEditMapDialogViewModel(MapViewFrameDO mapViewFrame)
        {
            var viewModel = this.mapViewFrameDialogViewModelProvider.Invoke(
                new MapViewFrameDialogInfo((MapViewFrameDO)mapViewFrame.Clone(), Settings.Default, this.Owner));

            viewModel.Title = Resources.MapViewFrameDialog_EditTitle;
            var cameraCache = this.CacheService.GetCache<ICameraCache>(this.SelectedServerId);
            viewModel.CameraCollectionView = cameraCache.AccessibleCameras;
            return viewModel;
        }

        /// <summary>
        /// Webpage editing needs no cache data, only a cloned frame, an owner and a title, before
        /// the same confirm-then-save step.
        /// </summary>
        private async Task EditWebpageViewAsync(WebpageViewFrameDO webpageViewFrame)
        {
            var dlg = new WebpageViewFrameDialog();
            dlg.Owner = this.Owner;
            dlg.Title = Resources.WebpageViewFrameDialog_EditTitle;
            dlg.WebpageViewFrame = (WebpageViewFrameDO)webpageViewFrame.Clone();
            bool? dresult = dlg.ShowDialog();
            if (dresult == true)
            {
                WebpageViewFrameDto editWebpageViewFrame = DtoDOConverter.ConvertToDto(dlg.WebpageViewFrame);
                await this.LiveViewRemoteService.EditViewAsync(editWebpageViewFrame, this.SelectedServerId);
            }
        }
    }
}
