/*
 * Adds a grid view frame under the current Parent folder through a GridViewFrameDialog.
 * ExecuteAsync logs an error and stops when Parent is null. Otherwise it fills the dialog with a
 * new frame carrying a unique default name, the selected server's accessible cameras, its
 * accessible non-camera and non-group layout items, and a server-selection view model for the same
 * server. Only a true dialog result copies the edited name back, marks the frame accessible and
 * editable, and hands it to the base class's AddViewFrameAsync. Focus returns to Owner either way.
 */
using System.Threading.Tasks;
using System.Windows.Input;

using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;

using Client.Common;
using Client.Common.Cache;
using Client.Common.Cameras.Process;
using Client.Common.UI.Controls.ServerSelection;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.LiveView.WorkspaceLiveView;
using Client.Configuration.Cameras.ViewSettings;
using Client.Properties;
using Client.LiveView.Views.Private.Data;

namespace Client.Application.ViewNavigation.Commands
{
    /// <summary>
    /// A command that adds a new grid view to client configuration.
    /// </summary>
    public class AddGridViewCommand : AddViewCommandBase
    {
        /// <summary>
        /// Builds the dialog's server-selection view model from parameters bound to the currently
        /// selected server.
        /// </summary>
        private readonly DialogServerSelectionViewModelProvider serverSelectionViewModelProvider;
        private readonly IGridConfigurations gridConfigurations;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddGridViewCommand"/> class
        /// </summary>
        public AddGridViewCommand(
            CommandOptions commandOptions,
            IServerSelectionService serverSelectionService,
            ICacheService cacheService,
            DialogServerSelectionViewModelProvider serverSelectionViewModelProvider,
            ILiveViewRemoteService liveViewRemoteService,
            IGridConfigurations gridConfigurations,
            IViewService viewService,
            IViewNavigationService viewNavigationService)
            : base(commandOptions, serverSelectionService, cacheService, liveViewRemoteService, viewService, viewNavigationService)
        {
            this.serverSelectionViewModelProvider = serverSelectionViewModelProvider;
            this.gridConfigurations = gridConfigurations;
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        /// <param name="parameter">parameter</param>
        public override void Execute(object parameter)
        {
            ExecuteAsync().FailOnFaulted();
        }

        private async Task ExecuteAsync()
        {
            PageTelemetry.CommandExecuted(this);
            Log.Info("ControlEvent - Add grid view");

            // The new frame's default name is derived from Parent, so nothing can be built without
            // it.
            if (Parent == null)
            {
                Log.Error("Parent must be a FolderViewFrame");
                return;
            }

            var instance = new GridViewFrameDialog(gridConfigurations, ViewService);
            instance.Owner = Owner;
            instance.Title = Resources.GridViewFrameDialog_AddTitle;
            // Parent supplies a unique name derived from the default grid name resource.
            var gridViewFrame = new GridViewFrame
            {
                Name = Parent.GetUniqueViewFrameName(Resources.Views_New_GridViewFrameName)
            };
            instance.GridViewFrame = gridViewFrame;
            var cameraCache = CacheService.GetCache<ICameraCache>(SelectedServerId);
            instance.CameraCollectionView = cameraCache.AccessibleCameras;
            IViewCache viewCache = CacheService.GetCache<IViewCache>(SelectedServerId);
            instance.ViewsCollectionView = viewCache.RootViewFrame.AccessibleNonCameraAndGroupViewFrameLayoutItems;
            var serverSelectionParameters = new ServerSelectionControlParameters(SelectedServerId, sendOnParameterChange: false);
            instance.ServerSelectionViewModel = serverSelectionViewModelProvider.Invoke(serverSelectionParameters);
            // ViewName starts as the generated unique name and is the value the user edits; it is
            // copied back onto the frame only when the dialog is accepted.
            instance.ViewName = gridViewFrame.Name;

            if (instance.ShowDialog() == true)
            {
                // The frame is read back from the dialog rather than from the local variable, and
                // the edited ViewName overrides the generated name.
                instance.GridViewFrame.Name = instance.ViewName;
                instance.GridViewFrame.HasAccess = true;
                instance.GridViewFrame.HasEditAccess = true;
                await AddViewFrameAsync(instance.GridViewFrame);
            }
            Keyboard.Focus(Owner);
            Owner.Focus();
        }
    }
}
