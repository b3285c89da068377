/*
 * Declares factory methods, one per application menu entry, each returning an ICommand that the
 * menu can bind to. Most take no arguments, but the server configuration sheet and installation
 * verifier commands also have overloads that take a ServerId.
 */
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;

namespace Client.Application.ApplicationWindow.Acs
{
    /// <summary>
    /// Provides all menu command.
    /// </summary>
    public interface IApplicationMenuCommandsProvider
    {
        ICommand CreateNewConnectionCommand();
        ICommand CreateServerListsCommand();
        public ICommand CreateShowServerStatusDialogCommand();
        ICommand CreateOpenWhatsNewPageCommand();
        ICommand CreateDisconnectAllCommand();
        ICommand CreateExitCommand();
        ICommand CreateManualRecordingCommand();
        ICommand CreateIoMonitorCommand();
        ICommand CreateOnlineSupportCommand();
        ICommand CreateClientConfigurationSheetCommand();
        /// <summary>
        /// The server is fixed when the command is created, whereas the parameterless overload
        /// below picks the server when the command runs.
        /// </summary>
        ICommand CreateServerConfigurationSheetCommand(ServerId serverId);
        ICommand CreateSystemReportCommand();
        ICommand CreateAboutCommand();
        /// <summary>
        /// Same split as the sheet command: this overload binds the server at creation.
        /// </summary>
        ICommand CreateInstallationVerifierCommand(ServerId serverId);
        ICommand CreateAssetListCommand();
        ICommand CreateConnectionFileSettingsCommand();
        ICommand CreateStatusOfTelvonexServicesCommand();

        /// <summary>
        /// The workspace menu's entries: hotkeys, assigned hotkeys, and the sheet and verifier for the
        /// server selected when they run.
        /// </summary>
        ICommand CreateHotkeysCommand();
        ICommand CreateAssignedHotkeysCommand();
        ICommand CreateServerConfigurationSheetCommand();
        ICommand CreateInstallationVerifierCommand();
    }
}
