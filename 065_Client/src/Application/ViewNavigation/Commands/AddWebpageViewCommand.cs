/*
 * Adds a webpage view under the current folder. It creates a LiveView webpage frame with a default
 * name and shows a WebpageViewFrameDialog that edits a separate Views.Data frame. On confirmation
 * it copies the name and Uri back, grants full access and passes the frame to AddViewFrameAsync.
 * Unlike the map and salvo commands, it does not move focus back to the owner window afterwards.
 */
namespace Client.Application.ViewNavigation.Commands
{
    using System.Threading.Tasks;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;

    using Client.Common;
    using Client.Common.Cache;
    using Client.Configuration.Cameras.ViewSettings;
    using Client.LiveView.Views.Data;
    using Client.LiveView.WorkspaceLiveView;

    using Properties;

    public class AddWebpageViewCommand : AddViewCommandBase
    {
        public AddWebpageViewCommand(
            CommandOptions commandOptions,
            IServerSelectionService serverSelectionService,
            ICacheService cacheService,
            ILiveViewRemoteService liveViewRemoteService,
            IViewService viewService,
            IViewNavigationService viewNavigationService) 
            : base(commandOptions, serverSelectionService, cacheService, liveViewRemoteService, viewService, viewNavigationService)
        {
        }

        public override void Execute(object parameter)
        {
            // The task is started without being awaited and FailOnFaulted is attached to it.
            this.ExecuteAsync().FailOnFaulted();
        }

        private async Task ExecuteAsync()
        {
            PageTelemetry.CommandExecuted(this);

            Log.Info("ControlEvent - Add webpage view");

            // Execute can be reached with no parent because the base CanExecute allows it; without
            // a parent there is no folder to name against or add to.
            if (this.Parent == null)
            {
                Log.Error("Parent must be a FolderViewFrame");
                return;
            }

            var webpageViewFrame = new WebpageViewFrame { Name = this.Parent.GetUniqueViewFrameName(Resources.Views_New_WebpageViewFrameName) };

            var dialog = new WebpageViewFrameDialog();
            dialog.Owner = this.Owner;
            dialog.Title = Resources.WebpageViewFrameDialog_AddTitle;
            // The dialog edits the Views.Data frame; its name and address are carried back into this frame.
            dialog.WebpageViewFrame = new global::Client.Views.Data.WebpageViewFrame { Name = webpageViewFrame.Name, Uri = webpageViewFrame.Uri };

            // ShowDialog blocks until closed; a null or false result adds nothing.
            bool? result = dialog.ShowDialog();

            if (result == true)
            {
                // User has full admin rights for the site, since the view is created by an administrator.
                webpageViewFrame.Name = dialog.WebpageViewFrame.Name;
                // Only Name and Uri are copied back; any other property set on the dialog's frame
                // is left behind.
                webpageViewFrame.Uri = dialog.WebpageViewFrame.Uri;
                webpageViewFrame.HasAccess = true;
                webpageViewFrame.HasEditAccess = true;

                // AddViewFrameAsync appends the frame after the parent's existing layout items and
                // then calls NavigateAfterFlush with the new id.
                await this.AddViewFrameAsync(webpageViewFrame);
            }
        }
    }
}
