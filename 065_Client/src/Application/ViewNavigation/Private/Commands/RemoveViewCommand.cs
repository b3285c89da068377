/*
 * Removes a layout item from a view after the user confirms it. Execute starts the async work and
 * hands the task to FailOnFaulted. The handler shows a Yes/No question owned by Owner. Only on Yes
 * does it convert the item, and the view root from the selected server's view cache, to DTOs and
 * send both to the live view remote service. The parameter must be a non-null
 * ViewGroupLayoutItemDO.
 */
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.LiveView.Views.Data;
using Client.LiveView.WorkspaceLiveView;
using Client.Properties;
using WindowsClientApi.Video.LiveViewLayout;
using System.Text.RegularExpressions;
using System.Windows;

namespace Client.Application.ViewNavigation.Private.Commands
{
    public class RemoveViewCommand : EditRemoveViewCommandBase
    {
        private readonly IViewService viewService;

        public RemoveViewCommand(CommandOptions commandOptions, IServerSelectionService serverSelectionService, 
            ICacheService cacheService, ILiveViewRemoteService liveViewRemoteService, IViewService viewService) : 
            base(commandOptions, serverSelectionService, cacheService, liveViewRemoteService, viewService)
        {
            // The base class receives the same service, but this command keeps its own reference
            // to show the confirmation box.
            this.viewService = viewService;
        }

        public override void Execute(object parameter)
        {
            // Execute must return void, so the task is not awaited here and is handed to
            // FailOnFaulted instead.
            ExecuteAsync(parameter).FailOnFaulted();
        }

        public override bool CanExecute(object parameter)
        {
            // A null parameter disables the command before the base checks run.
            return parameter != null && base.CanExecute(parameter);
        }

        private async Task ExecuteAsync(object parameter)
        {
            Log.Info("ControlEvent - Remove view");

            if (parameter == null)
                return;

            // Any other parameter type makes this cast throw InvalidCastException.
            ViewGroupLayoutItemDO viewGroupLayoutItem = (ViewGroupLayoutItemDO)parameter;

            // Regex.Unescape turns escape sequences written in the resource text, such as \n, into
            // real characters before display.
            string dialogMsg = Regex.Unescape(Resources.Views_RemoveViewFrameMessage);
            var dialogResult = viewService.ShowMessageBox(Owner, dialogMsg, Owner.Title,
                MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes);

            // Any answer other than Yes logs the cancel and returns before anything is sent to the
            // server.
            if (dialogResult != MessageBoxResult.Yes)
            {
                Log.Info("ControlEvent - Canceled remove view");
                return;
            }

            ViewGroupLayoutItemDto viewGroupLayoutItemDto = viewGroupLayoutItem.ConvertToDto();
            // The view root is read from the cache of SelectedServerId at this moment, and the
            // same server id is used for the remote call.
            var viewCache = CacheService.GetCache<Client.LiveView.Views.Process.IViewCache>(SelectedServerId);
            ViewRootDto viewRoot = viewCache.ViewRoot.ConvertToDto();

            Log.Info("Removing view: {0} of type {1}", viewGroupLayoutItem.ViewFrameDO.Name,
                viewGroupLayoutItem.ViewFrameDO.GetType());

            await LiveViewRemoteService.RemoveLayoutItemAsync(viewGroupLayoutItemDto, viewRoot, SelectedServerId);
        }
    }
}
