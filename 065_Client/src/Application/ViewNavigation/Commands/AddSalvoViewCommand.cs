/*
 * Adds a salvo view, which the code models as a SequenceViewFrame. A dialog created directly with
 * the view service is seeded with a default name, the selected server's accessible cameras, its
 * AccessibleNonCameraAndGroupViewFrameLayoutItems and a server selection view model. When the
 * dialog is confirmed, the frame it holds gets full access and is passed to AddViewFrameAsync.
 * Focus then returns to the owner window.
 */
namespace Client.Application.ViewNavigation.Commands
{
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;

    using Client.Common;
    using Client.Common.Cache;
    using Client.Common.UI.Controls.ServerSelection;
    using Client.Configuration.Cameras.ViewSettings;
    using Client.LiveView.Views.Data;
    using Client.LiveView.WorkspaceLiveView;

    using Properties;

    public class AddSalvoViewCommand : AddViewCommandBase
    {
        /// <summary>
        /// Builds the server selection view model for the dialog from
        /// ServerSelectionControlParameters.
        /// </summary>
        private readonly DialogServerSelectionViewModelProvider serverSelectionViewModelProvider;

        public AddSalvoViewCommand(
            CommandOptions commandOptions,
            IServerSelectionService serverSelectionService,
            ICacheService cacheService,
            ILiveViewRemoteService liveViewRemoteService,
            IViewService viewService,
            IViewNavigationService viewNavigationService,
            DialogServerSelectionViewModelProvider serverSelectionViewModelProvider) 
            : base(commandOptions, serverSelectionService, cacheService, liveViewRemoteService, viewService, viewNavigationService)

        {
            this.serverSelectionViewModelProvider = serverSelectionViewModelProvider;
        }

        public override void Execute(object parameter)
        {
            this.ExecuteAsync().FailOnFaulted();
        }

        private async Task ExecuteAsync()
        {
            PageTelemetry.CommandExecuted(this);

            Log.Info("ControlEvent - Add salvo view");

            if (this.Parent == null)
            {
                Log.Error("Parent must be a FolderViewFrame");
                return;
            }

            var dialog = new SalvoViewFrameDialog(this.ViewService) { Owner = this.Owner, Title = Resources.SalvoViewFrameDialog_AddTitle };
            // The dialog edits this frame in place and it is read back from
            // dialog.SequenceViewFrame afterwards.
            var ctx = new SequenceViewFrame();
            ctx.Name = this.Parent.GetUniqueViewFrameName(Resources.Views_New_SalvoViewFrameName);
            dialog.SequenceViewFrame = ctx;

            // Cameras and views come from caches for SelectedServerId, which is read live from the
            // selection service, not from the parent folder's server.
            var cameraCache = this.CacheService.GetCache<Client.Common.ICameraCache>(this.SelectedServerId);
            dialog.CameraCollectionView = cameraCache.AccessibleCameras;

            var viewsCache = this.CacheService.GetCache<Client.LiveView.Views.Process.IViewCache>(this.SelectedServerId);
            dialog.ViewsCollectionView = viewsCache.RootViewFrame.AccessibleNonCameraAndGroupViewFrameLayoutItems;

            // The selector starts on the currently selected server; the two false flags are passed
            // to ServerSelectionControlParameters unchanged.
            var parameters = new ServerSelectionControlParameters(this.SelectedServerId, false, false);
            dialog.ServerSelectionViewModel = this.serverSelectionViewModelProvider.Invoke(parameters);

            // ShowDialog blocks until the dialog closes; only an explicit true adds the view.
            bool? result = dialog.ShowDialog();

            if (result == true)
            {
                // User has full admin rights for the site, since the view is created by an administrator.
                dialog.SequenceViewFrame.HasAccess = true;
                dialog.SequenceViewFrame.HasEditAccess = true;

                // AddViewFrameAsync sends the frame to the parent folder's ServerId, not to the
                // server chosen in the dialog's selector.
                await this.AddViewFrameAsync(dialog.SequenceViewFrame);
            }

            // Runs whether the dialog was accepted or cancelled.
            Keyboard.Focus(this.Owner);
            this.Owner.Focus();
        }

    }
}
