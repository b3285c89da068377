/*
 * Shared base for the tag commands. It implements WPF ICommand by reading the selected tree node
 * through a delegate and passing it to the abstract CanExecute and ExecuteImplementationAsync. It
 * also holds the system-management permission check across all user permission caches, and helpers
 * that look up the connection state of the server behind each of a tag's records. Execute starts
 * the async work without awaiting it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Common;
using Client.Common.Cache;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using WindowsClientApi.DeviceHandling.DeviceTags;

namespace Client.Management.WorkspaceCameraManagement.ManagementView.Tags.Commands
{
    internal abstract class TagCommandBase : ICommand
    {
        private readonly ICacheService cacheService;
        private readonly Func<NodeViewModel> selectedNode;

        /// <summary>
        /// Forwarding to CommandManager.RequerySuggested means WPF re-evaluates CanExecute on its
        /// own requery cycle; subclasses never raise the event themselves.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }
        /// <summary>
        /// True if any cached user permission set grants system management, so one granting cache
        /// is enough. False when there are no caches.
        /// </summary>
        internal bool CanManageSystem =>
            cacheService.GetAllCaches<IUserPermissionCache>().Any(cache => cache.Permissions.CanManageSystem);
        protected IServerInformationService ServerInformationService { get; private set; }
        protected ViewModelBase Owner { get; private set; }
        protected IViewService ViewService { get; private set; }

        protected TagCommandBase(IServerInformationService serverInformationService, IViewService viewService, 
                                 ICacheService cacheService, ViewModelBase owner, Func<NodeViewModel> selectedNode)
        {
            if (viewService == null)
            {
                throw new ArgumentNullException(nameof(viewService));
            }
            if (owner == null)
            {
                throw new ArgumentNullException(nameof(owner));
            }
            if (selectedNode == null)
            {
                throw new ArgumentNullException(nameof(selectedNode));
            }

            ServerInformationService = serverInformationService;
            ViewService = viewService;
            this.cacheService = cacheService;
            Owner = owner;
            this.selectedNode = selectedNode;
        }

        public bool CanExecute(object parameter)
        {
            // The command parameter is ignored. The node always comes from the selectedNode
            // delegate, and a null selection disables the command.
            var nodeViewModel = selectedNode();
            return nodeViewModel != null && CanExecute(nodeViewModel);
        }

        public void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);
            // The returned task is handed to FailOnFaulted instead of being awaited, so Execute
            // returns before the work finishes.
            ExecuteAsync().FailOnFaulted();
        }

        internal async Task ExecuteAsync()
        {
            // The selection is read again here, so the node acted on may differ from the one
            // CanExecute last checked.
            var nodeViewModel = selectedNode();
            if (nodeViewModel != null)
            {
                await ExecuteImplementationAsync(nodeViewModel);
            }
        }

        protected bool CheckServerAvailable(Node tag, bool disableInsteadOfWarning)
        {
            // A null tag, or missing or empty TagIds, counts as unavailable and returns false
            // without any message.
            if (tag?.TagIds == null || !tag.TagIds.Any())
            {
                return false;
            }
            var serversAvailability = GetServerConnectionStates(tag);
            if (serversAvailability.Any(state => !state))
            {
                // With true, any offline server shows an information box and returns false. With
                // false, a Yes/No warning asks whether to continue, and only Yes returns true. For
                // a tag on two servers with one offline, rename stops here while delete asks.
                if (disableInsteadOfWarning)
                {
                    const MessageBoxImage icon = MessageBoxImage.Information;
                    // Regex.Unescape turns escape sequences such as \n written in the resource
                    // text into real characters before display.
                    var message = Regex.Unescape(Resources.TagCommand_ServerUnavailableDisable);
                    ViewService.ShowMessageBox(Owner, message, Resources.TagCommand_ServerUnavailableTitle, MessageBoxButton.OK, icon);
                    return false;
                }

                const MessageBoxImage iconOkCancel = MessageBoxImage.Warning;
                var messageOkCancel = Regex.Unescape(Resources.TagCommand_ServerUnavailable);
                return ViewService.ShowMessageBox(Owner, messageOkCancel, Resources.TagCommand_ServerUnavailableTitle, MessageBoxButton.YesNo, iconOkCancel) == MessageBoxResult.Yes;
            }
            return true;
        }

        protected bool IsAnyServerAvailable(Node tag)
        {
            var serversAvailability = GetServerConnectionStates(tag);
            // Any stops at the first connected server, and a tag with no records yields false.
            // TagIds must be non-null here because Select is called on it directly.
            return serversAvailability.Any(state => state);
        }

        private IEnumerable<bool> GetServerConnectionStates(Node tag)
        {
            var serverIds = tag.TagIds.Select(t=>(ServerId)t.ServerId);
            // Lazy: IsConnected is called only as the caller enumerates, so the results reflect
            // the state at that moment.
            return serverIds.Select(id => ServerInformationService.IsConnected(id));
        }

        protected abstract bool CanExecute(NodeViewModel node);
        protected abstract Task ExecuteImplementationAsync(NodeViewModel node);
    }
}
