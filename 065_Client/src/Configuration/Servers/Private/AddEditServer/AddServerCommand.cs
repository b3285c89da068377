using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.ServerManagement.Dtos;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common.Telemetering;
using Client.Configuration.Servers.Private.AddEditServer.UI;
using System;
using Resources = Client.Properties.Resources;

namespace Client.Configuration.Servers.Private.AddEditServer
{
    /// <summary>
    /// Command used to indicate that the user wants to add servers.
    /// </summary>
    internal class AddServerCommand : IAddServerCommand
    {
        private readonly IViewModelBase owner;
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly IServerDialogErrorDisplayer serverDialogErrorDisplayer;
        private readonly IServerManagementFacade serverManagementFacade;
        private readonly Func<IEnumerable<ServerViewModel>> otherServers;

        public AddServerCommand(ServerCommandParameters parameters,
            IViewService viewService, IServerManagementFacade serverManagementFacade, IProgressService progressService,
            IServerDialogErrorDisplayer serverDialogErrorDisplayer)
        {
            this.serverDialogErrorDisplayer = serverDialogErrorDisplayer;
            this.viewService = viewService;
            this.serverManagementFacade = serverManagementFacade;
            this.progressService = progressService;
            this.owner = parameters.Owner;
            this.otherServers = parameters.Servers;
        }

        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        /// <example>This is just boilerplate as there seems to be some problems when this isn't used.</example>
        public event EventHandler CanExecuteChanged
        {
            // Subscribing through RequerySuggested lets WPF re-query CanExecute on input changes
            // without this command raising the event itself.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <remarks>
        /// This method represents the internal execute of the command and is responsible for
        /// opening the dialog for adding a server.
        /// </remarks>
        public void Execute(object parameter)
        {
            Log.Info("ControlEvent - Add Server clicked");

            // The dialog gets the servers already in the list along with the new entry.
            var viewModel = new AddEditServerDialogViewModel(otherServers());
            var result = viewService.ShowDialog<AddEditServerDialog>(owner, viewModel);

            // ShowDialog returns a nullable bool, so a closed or cancelled dialog gives false or
            // null and nothing is added.
            if (result == true)
            {
                // Not awaited: Execute returns while the server is being added, and faults are
                // left to FailOnFaulted.
                AddServerAsync(viewModel.HostName, viewModel.UserNameAndDomain, viewModel.Password).FailOnFaulted();
            }
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        /// <c>true</c> if this command can be executed; otherwise, <c>false</c>.
        /// </returns>
        /// <remarks>This implementation always returns <c>true</c>.</remarks>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        private async Task AddServerAsync(string address, string userName, string password)
        {
            var result = await progressService.ShowProgressWithTelemetryAsync(
                owner,
                Progress,
                UserInteractionTelemetryResources.AddingServer);

            // Runs after the progress dialog closes, so any error from the add is shown on its own
            // and not inside the progress view.
            this.serverDialogErrorDisplayer.ShowMessageIfError(owner, result, Properties.Resources.AddServerCommand_Title);

            async Task<AddEditResultCodeDto> Progress(IProgressViewModel model, CancellationToken ct)
            {
                model.Title = Properties.Resources.AddServerCommand_Title;
                model.Message = Properties.Resources.AddServerCommand_Description;

                // A server added here always gets only the System role.
                var roleDtos = new HashSet<ServerRoleDto> { ServerRoleDto.System };

                var requestDto = new AddServerRequestDto(roleDtos, address, userName, password);
                var responseDto = await serverManagementFacade.AddServerAsync(requestDto, ct);
                // Only the result code is passed on; the rest of the response is not used.
                return responseDto.AddEditResultCodeDto;
            }
        }
    }
}
