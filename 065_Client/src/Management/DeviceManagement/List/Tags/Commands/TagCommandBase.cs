/*
 * Base for commands that act on a device-tag node in a tree. Each `CanExecute` and `Execute` call
 * reads the current node through the `selectedNode` delegate and hands it to the subclass's
 * node-level check or async work. `CanExecuteChanged` is tied to WPF's
 * `CommandManager.RequerySuggested`, so WPF decides when to re-query. The shared helpers look up
 * whether each server behind a tag's ids is connected, and either confirm with the user or report
 * the problem.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Cache;
using Client.Common.Telemetering;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using WindowsClientApi.DeviceHandling.DeviceTags;

namespace Client.Management.DeviceManagement.List.Tags.Commands
{
    internal abstract class TagCommandBase : ICommand
    {
        private readonly ICacheService cacheService;
        /// <summary>
        /// Called on every query and execution, so the command always acts on the node selected at
        /// that moment.
        /// </summary>
        private readonly Func<NodeViewModel> selectedNode;

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        /// <summary>
        /// True when at least one user-permission cache grants system management.
        /// </summary>
        internal bool CanManageSystem => cacheService.GetAllCaches<IUserPermissionCache>().Any(cache => cache.Permissions.CanManageSystem);
        protected IServerInformationService ServerInformationService { get; private set; }
        protected ViewModelBase Owner { get; private set; }
        protected IViewService ViewService { get; private set; }

        protected TagCommandBase(IServerInformationService serverInformationService, IViewService viewService, ICacheService cacheService, ViewModelBase owner, Func<NodeViewModel> selectedNode)
        {
            ArgumentNullException.ThrowIfNull(viewService, nameof(viewService));
            ArgumentNullException.ThrowIfNull(owner, nameof(owner));
            ArgumentNullException.ThrowIfNull(selectedNode, nameof(selectedNode));

            ServerInformationService = serverInformationService;
            ViewService = viewService;
            this.cacheService = cacheService;
            Owner = owner;
            this.selectedNode = selectedNode;
        }

        public bool CanExecute(object parameter)
        {
            NodeViewModel node = selectedNode();
            // A null selection disables the command before the subclass check is reached.
            return node != null && CanExecute(node);
        }

        public void Execute(object parameter)
        {
            // The async work is not awaited by WPF. `CrashOnFaulted` makes a failure surface
            // instead of disappearing.
            ExecuteAsync().CrashOnFaulted();
        }

        /// <summary>
        /// Exposed so callers inside the assembly can await the command directly.
        /// </summary>
        internal async Task ExecuteAsync()
        {
            NodeViewModel node = selectedNode();
            if (node != null)
            {
                await ExecuteImplementationAsync(node);
            }
        }


        protected abstract bool CanExecute(NodeViewModel node);
        protected abstract Task ExecuteImplementationAsync(NodeViewModel node);

        protected bool CheckServerAvailable(Node tag, bool disableInsteadOfWarning)
        {
            // A missing tag, or one with no tag ids, always gives false.
            if (tag == null || tag.TagIds == null || !tag.TagIds.Any())
            {
                return false;
            }

            // With two servers where one is offline, this is true and the user-facing branch below
            // decides the result.
            bool anyServerUnavailable = GetServerConnectionStates(tag).Any(state => !state);

            if (anyServerUnavailable)
            {
                if (disableInsteadOfWarning)
                {
                    // Disable mode only informs the user and always returns false.
                    ViewService.ShowMessageBoxWithTelemetry(
                        Owner,
                        Regex.Unescape(Resources.TagCommand_ServerUnavailableDisable),
                        Resources.TagCommand_ServerUnavailableTitle,
                        MessageBoxButton.OK,
                        MessageBoxImage.Information,
                        UserInteractionTelemetryResources.ServerNotAccessibleOperationUnsupported);
                    return false;
                }
                else
                {
                    // Warning mode asks yes or no, and continues only on Yes.
                    return ViewService.ShowMessageBoxWithTelemetry(
                        Owner,
                        Regex.Unescape(Resources.TagCommand_ServerUnavailable), 
                        Resources.TagCommand_ServerUnavailableTitle, 
                        MessageBoxButton.YesNo, 
                        MessageBoxImage.Warning,
                        UserInteractionTelemetryResources.DeviceOnInaccessibleServerNotEffected) == MessageBoxResult.Yes;
                }
            }

            // Every server is connected, so the method returns without showing anything.
            return true;
        }

        protected bool IsAnyServerAvailable(Node tag)
        {
            // True as soon as one connected server is found. A tag with an empty id list gives
            // false.
            return GetServerConnectionStates(tag).Any(state => state);
        }

        private System.Collections.Generic.IEnumerable<bool> GetServerConnectionStates(Node tag)
        {
            // Evaluated lazily, so `IsConnected` is called each time the sequence is enumerated,
            // and `Any` stops at the first match.
            return tag.TagIds
                .Select(t => (ServerId)t.ServerId)
                .Select(id => ServerInformationService.IsConnected(id));
        }
    }
}
