/*
 * Handles the Add Server action. It shows a dialog asking for an address and, if the user
 * confirms, asks the current server's node facade to add a management server node at that address
 * while a cancellable progress display runs. When the call succeeds, the response is wrapped in a
 * server view model and appended to the owner's Servers collection. Execute returns before the
 * remote call finishes.
 */
namespace Client.Configuration.Servers.Private.AddServer
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Telvonex.ClientCommunication.RemoteAsync;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Modules.Progress;
    using Telvonex.UI.Mvvm;

    using Client.Configuration.Servers.Private.AddServer.UI;
    using Client.Properties;

    using WindowsClientApi.Common.NodeManagement;
    using WindowsClientApi.Common.NodeManagement.Dtos;

    internal class AddServerCommand : IAddServerCommand        
    {
        private readonly IServersControlViewModel owner;
        private readonly IViewService viewService;
        private readonly ITaskProgressService taskProgressService;
        private readonly IRemoteCaller<INodeProxyFacade> nodeFacadeCaller;

        public AddServerCommand(
            IViewService viewService,            
            IRemoteCaller<INodeProxyFacade> nodeFacadeCaller,
            ITaskProgressService taskProgressService,
            IServersControlViewModel owner)
        {
            this.owner = owner;
            this.viewService = viewService;
            this.nodeFacadeCaller = nodeFacadeCaller;
            this.taskProgressService = taskProgressService;
        }

        /// <summary>
        /// Subscriptions are forwarded to CommandManager.RequerySuggested, so WPF decides when to
        /// re-query CanExecute; because CanExecute always returns true, re-querying never changes
        /// the result.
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

        public void Execute(object parameter)
        {
            Log.Info("ControlEvent - Add Server clicked");
            var viewModel = new AddServerViewModel();
            var result = viewService.ShowDialog<AddServerDialog>(owner, viewModel);
            // Only an explicit true result from the dialog starts the add; any other result leaves
            // the server list untouched.
            if (result == true)
            {
                // The task is not awaited here, so Execute returns at once; success and the
                // handled failures are dealt with inside AddServerAsync.
                AddServerAsync(viewModel.ServerAddressText).FailOnFaulted();
            }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        private async Task AddServerAsync(string address)
        {
            var nodeRoles = new HashSet<NodeRoleDto> { NodeRoleDto.ManagementServer };
            var addNodeDto = new AddNodeDto(nodeRoles, address);            
            var taskOptions = new TaskProgressOptions(
                Resources.AddServerCommand_Title,
                Resources.AddServerCommand_Description,
                Resources.AddServerCommand_Failed);

            // Its token goes to the remote call and the source itself goes to the progress
            // display, so both share one cancellation.
            var cancellationToken = new CancellationTokenSource();

            try
            {
                var task = this.nodeFacadeCaller
                    .CallAsync(facade => facade.AddNodeAsync(addNodeDto), cancellationToken.Token)
                    .OnCurrentServer();
         
                // Progress is shown before the task is awaited, using an UncertainProgressFaker
                // rather than measured progress.
                this.taskProgressService.ShowProgress(this.owner, task, taskOptions, new UncertainProgressFaker(), cancellationToken);
                var addNodeResponseDto = await task;
                // This runs only on success. On a communication failure or timeout the exception
                // is logged and the list stays unchanged, while any other exception propagates out
                // of the returned task.
                this.UpdateServerList(addNodeResponseDto);
            }
            catch (CommunicationException ex)
            {
                Log.Warn(ex);
            }
            catch (TimeoutException ex)
            {
                Log.Warn(ex);
            }
        }

        private void UpdateServerList(AddNodeResponseDto addNodeResponseDto)
        {
            var viewModel = new Client.Configuration.Servers.ServerViewModel(addNodeResponseDto);
            owner.Servers.Add(viewModel);
        }
    }
}
