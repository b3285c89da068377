using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.ServerManagement.Dtos;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common.Telemetering;
using Client.Configuration.Servers.Private.AddEditServer.UI;
using Resources = Client.Properties.Resources;

namespace Client.Configuration.Servers.Private.AddEditServer
{
    /// <summary>
    /// Command to edit a server.
    /// </summary>
    internal class EditServerCommand : IEditServerCommand
    {
        #region Private Variables

        /// <summary>
        /// The servers.
        /// </summary>
        private readonly Func<IEnumerable<ServerViewModel>> selectedServers;
        private readonly IProgressService progressService;
        private readonly IViewService viewService;
        private readonly IViewModelBase owner;
        private readonly IServerManagementFacade serverManagementFacade;
        private readonly IServerDialogErrorDisplayer serverDialogErrorDisplayer;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="EditServerCommand"/> class.
        /// </summary>
        public EditServerCommand(IViewService viewService, 
            IServerManagementFacade serverManagementFacade, IProgressService progressService, 
            ServerCommandParameters parameters, IServerDialogErrorDisplayer serverDialogErrorDisplayer)
        {
            this.viewService = viewService;
            this.serverManagementFacade = serverManagementFacade;
            this.progressService = progressService;
            this.serverDialogErrorDisplayer = serverDialogErrorDisplayer;
            owner = parameters.Owner;
            selectedServers = parameters.Servers;
        }

        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        /// <example>This is just boilerplate as there seems to be some problems when this isn't used.</example>
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>
        /// Executes the edit server command.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public void Execute(object parameter)
        {
            Log.Info("ControlEvent - Edit Server clicked");

            // Returns null for an empty selection and throws for more than one; CanExecute enables
            // the command only for exactly one.
            var server = selectedServers().SingleOrDefault();

            if (server == null)
            {
                Log.Debug("No server to edit, selectedServers is empty.");
                return;
            }

            // The dialog is filled with the current name and address, so the user edits the
            // existing values.
            var serverData = new ServerData(server.Name, server.Uri);
            
            //Create the view model 
            var viewModel = new AddEditServerDialogViewModel(serverData);

            // A primary server gets an explanation instead of the dialog.
            if (CanEdit(server))
            {
                //Open the dialog window and wait for an answer.
                var result = viewService.ShowDialog<AddEditServerDialog>(owner, viewModel);
                //If the user pressed the Edit button then edit the server otherwise do nothing.
                if (result == true)
                {
                    // Only the host name from the dialog is sent. The server id was taken before
                    // the dialog opened, so it still names the same server.
                    EditServerAsync(viewModel.HostName, server.Id).FailOnFaulted();
                }
            }
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        /// <c>true</c> if this command can be executed; otherwise, <c>false</c>.
        /// </returns>
        public bool CanExecute(object parameter)
        {
            // Enabled for exactly one selected server; zero or several disable editing.
            return selectedServers().Count() == 1;
        }

        private bool CanEdit(ServerViewModel serverToEdit)
        {
            if (serverToEdit.IsPrimaryServer)
            { 
                viewService.ShowMessageBoxWithTelemetry(
                    owner,
                    Resources.EditServerCommand_CanNotEditPrimaryServer,
                    Resources.EditServerCommand_Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk,
                    UserInteractionTelemetryResources.CannotEditPrimaryServer);
                return false;
            }
            return true;
        }

        private async Task EditServerAsync(string newAddressAndPort, ServerId serverId)
        {
            var result = await progressService.ShowProgressWithTelemetryAsync(
                owner,
                Progress,
                UserInteractionTelemetryResources.EditingServer);

            // Shown after the progress dialog closes, the same way as when adding a server.
            this.serverDialogErrorDisplayer.ShowMessageIfError(owner, result, Properties.Resources.EditServerCommand_Title);

            async Task<AddEditResultCodeDto> Progress(IProgressViewModel model, CancellationToken ct)
            {
                model.Title = Properties.Resources.EditServerCommand_Title;
                model.Message = Properties.Resources.EditServerCommand_Description;

                // The request carries the server id and the new address only, without credentials.
                var requestDto = new EditServerRequestDto((ServerIdDto)serverId, newAddressAndPort);

                // Unlike adding, the facade returns the result code directly.
                return await serverManagementFacade.EditServerAsync(requestDto, ct);
            }
        }
    }
}
