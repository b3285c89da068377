/*
 * Turns a server add or edit result code into a user message and a telemetry name, and shows them
 * in a message box. ShowMessageIfError is the entry point: it does nothing on success and
 * otherwise maps the code through ToErrorMessage, then passes the text and telemetry name to the
 * view service. Each known failure code has its own resource text and telemetry name. A code
 * outside the switch makes ToErrorMessage throw the exception built by the asserter, so no message
 * box is shown for it.
 */
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Common.Telemetering;
using Client.Properties;
using System.Text.RegularExpressions;
using System.Windows;
using WindowsClientApi.Common.ServerManagement.Dtos;

namespace Client.Configuration.Servers.Private.AddEditServer
{
    internal class ServerDialogErrorDisplayer : IServerDialogErrorDisplayer
    {
        /// <summary>
        /// Shows the message box and records the telemetry name.
        /// </summary>
        private readonly IViewService viewService;

        public ServerDialogErrorDisplayer(IViewService viewService)
        {
            this.viewService = viewService;
        }

        /// <summary>
        /// Owner must not be null, even when the result is Success and nothing is shown.
        /// </summary>
        public void ShowMessageIfError(IViewModelBase owner, AddEditResultCodeDto result, string title)
        {
            Parameter.RequiresNotNull(owner);

            if (result != AddEditResultCodeDto.Success)
            {
                string telemetryName;
                // The out parameter gives back the telemetry name chosen in the same switch case
                // as the message, so the two always match.
                string message = ToErrorMessage(result, out telemetryName);
                this.ShowMessageBox(owner, message, title, telemetryName);
            }
        }

        private void ShowMessageBox(IViewModelBase owner, string message, string title, string telemetryName)
        {
            // Always an OK-only box with the Asterisk icon; the title comes from the caller.
            this.viewService.ShowMessageBoxWithTelemetry(owner, message, title, MessageBoxButton.OK, MessageBoxImage.Asterisk, telemetryName);
        }

        private static string ToErrorMessage(AddEditResultCodeDto result, out string telemetryName)
        {
            // Assigned up front so the out parameter has a value; every case that returns replaces
            // it.
            telemetryName = string.Empty;
            string resource;

            switch (result)
            {
                case AddEditResultCodeDto.InvalidCredentials:
                    resource = Resources.LogOnCredentials_ErrorMessage;
                    telemetryName = UserInteractionTelemetryResources.InvalidCredentials;
                    break;
                case AddEditResultCodeDto.UnauthorizedUser:
                    resource = Resources.LogOnErrorMessage_User_Invalid;
                    telemetryName = UserInteractionTelemetryResources.UnauthorizedUser;
                    break;
                case AddEditResultCodeDto.NoContactWithServer:
                    resource = Resources.LogOnErrorMessage_NoContact;
                    telemetryName = UserInteractionTelemetryResources.NoContactWithServer;
                    break;
                case AddEditResultCodeDto.NoServerResponse:
                    resource = Resources.LogOnErrorMessage_NoServerResponse;
                    telemetryName = UserInteractionTelemetryResources.NoServerResponse;
                    break;
                case AddEditResultCodeDto.CommunicationError:
                    resource = Resources.ProgressErrorMessage_CommunicationError;
                    telemetryName = UserInteractionTelemetryResources.UnableToCommunicateWithServer;
                    break;
                case AddEditResultCodeDto.PrimaryCommunicationFailure:
                    resource = Resources.LogOnErrorMessage_PrimaryCommunicationFailure;
                    telemetryName = UserInteractionTelemetryResources.UnableToCommunicateWithPrimaryServer;
                    break;
                case AddEditResultCodeDto.UnableToLocateServerHostName:
                    resource = Resources.LogOnErrorMessage_UnableToLocateServerHostName;
                    telemetryName = UserInteractionTelemetryResources.UnableToFindServer;
                    break;
                case AddEditResultCodeDto.ServerMissing:
                    resource = Resources.AddEditServerCommand_ServerMissing;
                    telemetryName = UserInteractionTelemetryResources.SelectedServerNotFound;
                    break;
                case AddEditResultCodeDto.ServerIdMismatch:
                    resource = Resources.AddEditServerCommand_ServerIdMismatch;
                    telemetryName = UserInteractionTelemetryResources.ServerIdMismatch;
                    break;
                case AddEditResultCodeDto.ServerAlreadyExists:
                    resource = Resources.AddEditServerCommand_ServerAlreadyExists;
                    telemetryName = UserInteractionTelemetryResources.ServerAlreadyExists;
                    break;
                case AddEditResultCodeDto.WrongProtocolVersion:
                    resource = Resources.AddEditServerCommand_ProtocolVersion;
                    telemetryName = UserInteractionTelemetryResources.ServerProtocolMismatch;
                    break;
                case AddEditResultCodeDto.ServerToBusy:
                    resource = Resources.LogOnErrorMessage_Connection_ServerTooBusy;
                    telemetryName = UserInteractionTelemetryResources.ServerToBusy;
                    break;
                case AddEditResultCodeDto.Failed:
                    resource = Resources.AddEditServerCommand_Failed;
                    telemetryName = UserInteractionTelemetryResources.Error;
                    break;
                default:
                    // Any result code with no case here, including Success, ends up in this
                    // branch.
                    throw Asserter.FailException("Unknown result code: {0}", result);
            }

            // Regex.Unescape turns escape sequences written in the resource text, such as \n, into
            // the real characters before the text is shown.
            return Regex.Unescape(resource);
        }
    }
}
