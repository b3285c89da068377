/*
 * Adds a new map view under the current folder. It proposes a default name from the parent, builds
 * the dialog view model through the injected factory and shows it via the view service. On
 * confirmation it grants the frame full access and hands it to AddViewFrameAsync, which appends it
 * to the parent and navigates to it. Keyboard focus then returns to the owner window whether or
 * not the dialog was accepted.
 */
namespace Client.Application.ViewNavigation.Commands
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;

    using Client.Common;
    using Client.Common.Cache;
    using Client.Configuration.Cameras.ViewSettings;
    using Client.LiveView.Views.Data;
    using Client.LiveView.WorkspaceLiveView;

    using Properties;

    public class AddMapViewCommand : AddViewCommandBase
    {
        /// <summary>
        /// Factory that takes the new frame plus the parent's server id and returns the dialog's
        /// view model.
        /// </summary>
        private readonly Func<MapViewFrameDialogInfo, IMapViewFrameDialogViewModel> mapViewFrameDialogViewModelProvider;

        public AddMapViewCommand(
            CommandOptions commandOptions,
            IViewService viewService,
            IServerSelectionService serverSelectionService,
            ICacheService cacheService,
            Func<MapViewFrameDialogInfo, IMapViewFrameDialogViewModel> mapViewFrameProvider,
            ILiveViewRemoteService liveViewRemoteService,
            IViewNavigationService viewNavigationService) 
            : base(commandOptions, serverSelectionService, cacheService, liveViewRemoteService, viewService, viewNavigationService)

        {
            this.mapViewFrameDialogViewModelProvider = mapViewFrameProvider;
        }

        public override void Execute(object parameter)
        {
            // ICommand.Execute is synchronous, so the work is started without being awaited and
            // FailOnFaulted is attached to the returned task.
            this.ExecuteAsync().FailOnFaulted();
        }

        private async Task ExecuteAsync()
        {
            PageTelemetry.CommandExecuted(this);

            Log.Info("ControlEvent - Add map view");

            // The base CanExecute allows a null parent, so Execute can still get here; without a
            // folder there is no server id for the dialog and nothing to attach to.
            if (this.Parent == null)
            {
                Log.Error("Parent must be a FolderViewFrame");
                return;
            }

            var mapViewFrame = new MapViewFrame { Name = this.Parent.GetUniqueViewFrameName(Resources.Views_New_MapViewFrameName) };

            var mapViewFrameDialogInfo = new MapViewFrameDialogInfo(mapViewFrame, this.Parent.ServerId);

            var dialogViewModel = this.mapViewFrameDialogViewModelProvider.Invoke(mapViewFrameDialogInfo);

            dialogViewModel.Title = Resources.MapViewFrameDialog_AddTitle;
            dialogViewModel.Name = mapViewFrame.Name;

            // The dialog is owned by HostViewModel; a null or false result skips creation.
            bool? result = this.ViewService.ShowDialog<MapViewFrameDialog>(this.HostViewModel, dialogViewModel);

            if (result == true)
            {
                // User has full admin rights for the site, since the view is created by an administrator.
                dialogViewModel.MapViewFrame.HasAccess = true;
                dialogViewModel.MapViewFrame.HasEditAccess = true;

                // The frame read back from the dialog view model, not the local mapViewFrame
                // variable, is what gets added.
                await this.AddViewFrameAsync(dialogViewModel.MapViewFrame);
            }
        
            // Runs on both the accepted and cancelled paths, and only after the add has finished.
            Keyboard.Focus(this.Owner);
            this.Owner.Focus();
        }

    }
}
