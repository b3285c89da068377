/*
 * Removes one or more views or folders from the live view layout after asking the user when the
 * removal is not trivial. Execute starts ExecuteAsync, which turns the parameter into a single
 * layout item or a list. A single item, or a list of one, goes to RemoveViewAsync with a message
 * naming that item. Longer lists go to RemoveViewsAsync with one combined question. Empty folders
 * are removed without asking, and a "No" answer stops the removal before any server call.
 */
namespace Client.Application.ViewNavigation.Commands
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;

    using Client.Common;
    using Client.Common.Cache;
    using Client.LiveView.Views.Data;
    using Client.LiveView.WorkspaceLiveView;
    using Client.LiveView.WorkspaceLiveView.ViewRoot;
    using Client.Properties;

    using CommonResources = Client.Properties.Resources;

    /// <summary>
    /// Command for removing a single view, and also deleting folder structure.
    /// </summary>
    public class RemoveViewCommand : EditRemoveViewCommandBase
    {
        private readonly IViewService viewService;

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveViewCommand"/> class.
        /// </summary>
        /// <param name="commandOptions">The command options.</param>
        /// <param name="serverSelectionService">The server selection service.</param>
        /// <param name="cacheService">The cache service.</param>
        /// <param name="liveViewRemoteService">The liveview remote service.</param>
        /// <param name="viewService">The view service.</param>
        public RemoveViewCommand(
            CommandOptions commandOptions,
            IServerSelectionService serverSelectionService,
            ICacheService cacheService,
            ILiveViewRemoteService liveViewRemoteService,
            IViewService viewService)
            : base(commandOptions, serverSelectionService, cacheService, liveViewRemoteService, viewService)
        {
            this.viewService = viewService;
        }

        /// <summary>
        /// The execute.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        public override void Execute(object parameter)
        {
            ExecuteAsync(parameter).FailOnFaulted();
        }

        /// <summary>
        /// The can execute.
        /// </summary>
        /// <param name="parameter">
        /// The parameter.
        /// </param>
        /// <returns>
        /// True if execution is possible.
        /// </returns>
        public override bool CanExecute(object parameter)
        {
            // Accepts a layout item, or a tree item that wraps one, when its view frame has edit
            // access; any other parameter gives false.
            return parameter is LayoutItem && ((LayoutItem)parameter).ViewFrame.HasEditAccess ||
                parameter is TreeViewItemViewModel &&
                ((TreeViewItemViewModel)parameter).LayoutItem.ViewFrame.HasEditAccess;
        }

        private async Task ExecuteAsync(object parameter)
        {
            PageTelemetry.CommandExecuted(this);

            Log.Info("ControlEvent - Remove view");
            // A tree item is unwrapped to its LayoutItem; a parameter that is neither gives null.
            var layoutItem = parameter as LayoutItem ??
                (parameter is TreeViewItemViewModel ? ((TreeViewItemViewModel)parameter).LayoutItem : null);
            var layoutItems = parameter as IList<LayoutItem>;

            if (layoutItem != null)
            {
                await RemoveViewAsync(layoutItem);
            }

            // A null or empty list ends here, after any single-item removal above has run.
            if (layoutItems == null || layoutItems.Count == 0)
            {
                return;
            }

            // A one-element list uses the single-item path, so the user sees a message naming that
            // view instead of the generic one.
            if (layoutItems.Count > 1)
            {
                await RemoveViewsAsync(layoutItems);
            }
            else
            {
                var item = layoutItems.First();
                await RemoveViewAsync(item);
            }
        }

        private async Task RemoveViewsAsync(IList<LayoutItem> layoutItems)
        {
            // The prompt is skipped only when every item is a folder with no layout items.
            // Example: two empty folders are removed at once without asking; one empty folder plus
            // a camera view asks first.
            var confirmationNotNeeded =
                layoutItems
                .Select(layoutItem => layoutItem.ViewFrame as FolderViewFrame)
                .All(folderViewFrame => folderViewFrame != null && !folderViewFrame.LayoutItems.Any());

            if (!confirmationNotNeeded)
            {
                var result = this.viewService.ShowMessageBox(
                    Owner, 
                    Resources.Views_RemoveViewsMessage, 
                    Owner.Title, 
                    MessageBoxButton.YesNo, 
                    MessageBoxImage.Question, 
                    MessageBoxResult.Yes);
                if (result != MessageBoxResult.Yes)
                {
                    Log.Info("ControlEvent - Canceled remove views");
                    return;
                }
            }

            // The whole list goes to the server in one call, without per-item DTO conversion or a
            // server id.
            await LiveViewRemoteService.RemoveLayoutItemsAsync(layoutItems);
        }

        private async Task RemoveViewAsync(LayoutItem layoutItem)
        {
            // The message stays null only for an empty folder, which is the one case removed
            // without asking. A folder with contents gets the group message, and any other view
            // gets the view message.
            string dialogMessage = null;
            var folderViewFrame = layoutItem.ViewFrame as FolderViewFrame;
            if (folderViewFrame != null)
            {
                if (folderViewFrame.LayoutItems.Any())
                {
                    dialogMessage = string.Format(
                        CultureInfo.CurrentCulture, 
                        CommonResources.Views_RemoveGroupViewFrameMessage, 
                        layoutItem.ViewFrame.Name);
                }
            }
            else
            {
                dialogMessage = string.Format(
                    CultureInfo.CurrentCulture,
                    CommonResources.Views_RemoveViewFrameMessage,
                    layoutItem.ViewFrame.Name);
            }

            if (dialogMessage != null)
            {
                var result = this.viewService.ShowMessageBox(
                    Owner, 
                    dialogMessage,
                    Owner.Title,
                    MessageBoxButton.YesNo,
                    MessageBoxImage.Question,
                    MessageBoxResult.Yes);
                if (result != MessageBoxResult.Yes)
                {
                    Log.Info("ControlEvent - Canceled remove view");
                    return;
                }
            }

            var dto = DtoDOConverter.ConvertToDto(layoutItem);
            // The item and its parent are both converted to DTOs, and the parent DTO is cast to a
            // container frame DTO. This assumes the parent of a removable item is a container.
            await LiveViewRemoteService.RemoveLayoutItemAsync(dto, (WindowsClientApi.Video.LiveViewLayout.ContainerViewFrameDto)DtoDOConverter.ConvertToDto(layoutItem.Parent), SelectedServerId);
            Log.Info("Removed view: {0} of type {1}", layoutItem.ViewFrame.Name, layoutItem.ViewFrame.GetType());
        }
    }
}
