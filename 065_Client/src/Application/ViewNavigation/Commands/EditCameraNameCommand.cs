/*
 * Renames a camera from the view tree. It clones the CameraModel passed as the command parameter
 * and lets a dialog view model built from that clone edit the name. On confirmation it sends the
 * new name to the camera name service while a progress display covers the call. Working on the
 * clone leaves the caller's model untouched when the dialog is cancelled.
 */
namespace Client.Application.ViewNavigation.Commands
{
    using ILiveViewRemoteService = Client.LiveView.WorkspaceLiveView.ILiveViewRemoteService;
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;

    using Client.Common;
    using Client.Common.Cache;
    using Client.Common.Cameras;
    using Client.Common.Cameras.Data;
    using Client.Configuration.Cameras.ViewSettings;
    using Client.LiveView.WorkspaceLiveView;

    using Properties;
    using Client.Views.Navigation;

    public class EditCameraNameCommand : CommandBase
    {
        private readonly ICameraNameService cameraNameService;
        /// <summary>
        /// Kept as a field although the base exposes the same instance as ViewService.
        /// </summary>
        private readonly IViewService viewService;
        private readonly Func<CameraModel, CameraViewFrameDialogViewModel> cameraViewFrameDialogViewModelProvider;
        private readonly IProgressService progressService;

        public EditCameraNameCommand(
            CommandOptions commandOptions,
            IServerSelectionService serverSelectionService,
            ICacheService cacheService,
            ILiveViewRemoteService liveViewRemoteService,
            IViewService viewService,
            ICameraNameService cameraNameService,
            Func<CameraModel, CameraViewFrameDialogViewModel> cameraViewFrameDialogViewModelProvider,
            IProgressService progressService) 
            : base(commandOptions, serverSelectionService, cacheService, liveViewRemoteService, viewService)
        {
            this.cameraViewFrameDialogViewModelProvider = cameraViewFrameDialogViewModelProvider;
            this.cameraNameService = cameraNameService;
            this.viewService = viewService;
            this.progressService = progressService;
        }

        public override void Execute(object parameter)
        {
            // A parameter that is not a CameraModel becomes null here; CanExecute rejects such
            // parameters, but Execute does not check again.
            this.ExecuteAsync(parameter as CameraModel).FailOnFaulted();
        }

        public override bool CanExecute(object parameter)
        {
            // Unlike the add and edit/remove bases, no server or permission check is made; only
            // the parameter type decides.
            return parameter is CameraModel;
        }

        private async Task ExecuteAsync(CameraModel camera)
        {
            PageTelemetry.CommandExecuted(this);

            // The clone is a separate object, so setting its Name below does not change the camera
            // passed in.
            CameraModel clonedCamera = (CameraModel)camera.Clone();
            CameraViewFrameDialogViewModel dialogViewModel = this.cameraViewFrameDialogViewModelProvider.Invoke(clonedCamera);

            // The dialog is owned by the Owner window here, not by HostViewModel.
            bool? result = this.viewService.ShowDialog<EditCameraViewFrameDialog>(this.Owner, dialogViewModel);
            if (result == true)
            {
                // The new name is read from the view model's CameraName and written onto the
                // clone, which the service call then reads.
                clonedCamera.Name = dialogViewModel.CameraName;
                // ShowProgressAsync runs the lambda with a model whose Title and Message label the
                // progress display, and completes when the rename call does.
                await this.progressService.ShowProgressAsync<ChangeNameResult>(this.Owner, async (model, ct) =>
                    {
                        model.Title = Resources.Views_Edit_CameraView;
                        model.Message = Resources.EditViewCommand_Changing_camera_name;

                        // GetValueOrDefault passes the default value when the clone has no id, and
                        // ServerId is explicitly converted to Guid for the service.
                        return await this.cameraNameService.ChangeNameAsync(
                                                         clonedCamera.Id.GetValueOrDefault(),
                                                         clonedCamera.Name,
                                                         (Guid)clonedCamera.ServerId);
                    });

                // Focus returns to the owner only after a confirmed rename.
                Keyboard.Focus(this.Owner);
                this.Owner.Focus();
            }
        }
    }
}
