using System;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using CA.Core.ApplicationSettings;
using Client.Application.AssetListExport.Private;
using Client.Application.ConnectionFileSettingsExport.Private;
using Client.Application.DiagnosticsReport;
using Client.Application.InstallationVerifier;
using Client.Application.LogOn.Commands;
using Client.Configuration;
using Client.Configuration.Application.ServerLists.Commands;
using Client.Configuration.Cameras.Record.UI;
using Client.Properties;

namespace Client.Application.ApplicationWindow.Private.Acs
{
    /// <summary>
    /// Builds the commands for the Acs main menu. Each call returns a new command owned by the main
    /// window view model.
    /// </summary>
    internal class ApplicationMenuCommandsProvider : Client.Application.ApplicationWindow.Acs.IApplicationMenuCommandsProvider
    {
        private const string OnlineSupportHomepage = @"https://www.vendor.example/support";
        private const string StatusOfTelvonexServicesPage = @"https://status.telvonex.com/";

        /// <summary>
        /// Lazy so this provider can be built before the main window view model.
        /// </summary>
        private readonly Lazy<IAcsMainWindowViewModel> mainWindowViewModel;
        private readonly IServerInformationService serverInformationService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly ICreateSystemReport createSystemReport;
        private readonly IServerDefaultValues serverDefaultValues;
        private readonly IViewService viewService;
        private readonly Func<IViewModelBase, ICreateConnectionCommand> createConnectionCommandProvider;
        private readonly Func<IViewModelBase, IShowServerListDialogCommand> serverListCommandProvider;
        private readonly Func<IViewModelBase, IShowServerStatusDialogCommand> showServerStatusDialogCommandProvider;
        private readonly Func<IViewModelBase, IDisconnectAllCommand> disconnectAllCommandProvider;
        private readonly Func<IOpenWhatsNewPageCommand> openWhatsNewPageCommandProvider;
        private readonly Func<IViewModelBase, IRecordManuallyDialogCommand> recordManuallyCommandProvider;
        private readonly Func<IShowIOMonitoringDialogCommand> ioMonitoringCommandProvider;
        private readonly Func<ServerId, IViewModelBase, IShowInstallationVerifierDialogCommand> installationVerifierCommandProvider;
        private readonly Func<IViewModelBase, IShowAssetListDialogCommand> assetListCommandProvider;
        private readonly Func<IViewModelBase, IShowConnectionFileSettingsExportDialogCommand> connectionFileSettingsCommandProvider;
        private readonly Func<AboutDialogViewModelParameters, global::Client.Application.ApplicationWindow.IAboutDialogViewModel> aboutDialogViewModelProvider;

        public ApplicationMenuCommandsProvider(
            Lazy<IAcsMainWindowViewModel> mainWindowViewModel,
            IServerInformationService serverInformationService,
            IServerSelectionService serverSelectionService,
            ICreateSystemReport createSystemReport,
            IServerDefaultValues serverDefaultValues,
            IViewService viewService,
            Func<IViewModelBase, ICreateConnectionCommand> createConnectionCommandProvider,
            Func<IViewModelBase, IShowServerListDialogCommand> serverListCommandProvider,
            Func<IViewModelBase, IShowServerStatusDialogCommand> showServerStatusDialogCommandProvider,
            Func<IViewModelBase, IDisconnectAllCommand> disconnectAllCommandProvider,
            Func<IOpenWhatsNewPageCommand> openWhatsNewPageCommandProvider,
            Func<IViewModelBase, IRecordManuallyDialogCommand> recordManuallyCommandProvider,
            Func<IShowIOMonitoringDialogCommand> ioMonitoringCommandProvider,
            Func<ServerId, IViewModelBase, IShowInstallationVerifierDialogCommand> installationVerifierCommandProvider,
            Func<IViewModelBase, IShowAssetListDialogCommand> assetListCommandProvider,
            Func<IViewModelBase, IShowConnectionFileSettingsExportDialogCommand> connectionFileSettingsCommandProvider,
            Func<AboutDialogViewModelParameters, global::Client.Application.ApplicationWindow.IAboutDialogViewModel> aboutDialogViewModelProvider)
        {
            this.mainWindowViewModel = mainWindowViewModel;
            this.serverInformationService = serverInformationService;
            this.serverSelectionService = serverSelectionService;
            this.createSystemReport = createSystemReport;
            this.serverDefaultValues = serverDefaultValues;
            this.viewService = viewService;
            this.createConnectionCommandProvider = createConnectionCommandProvider;
            this.serverListCommandProvider = serverListCommandProvider;
            this.showServerStatusDialogCommandProvider = showServerStatusDialogCommandProvider;
            this.disconnectAllCommandProvider = disconnectAllCommandProvider;
            this.openWhatsNewPageCommandProvider = openWhatsNewPageCommandProvider;
            this.recordManuallyCommandProvider = recordManuallyCommandProvider;
            this.ioMonitoringCommandProvider = ioMonitoringCommandProvider;
            this.installationVerifierCommandProvider = installationVerifierCommandProvider;
            this.assetListCommandProvider = assetListCommandProvider;
            this.connectionFileSettingsCommandProvider = connectionFileSettingsCommandProvider;
            this.aboutDialogViewModelProvider = aboutDialogViewModelProvider;
        }

        private Window MainWindow => mainWindowViewModel.Value.Window;

        public ICommand CreateNewConnectionCommand() => createConnectionCommandProvider(mainWindowViewModel.Value);

        public ICommand CreateServerListsCommand() => serverListCommandProvider(mainWindowViewModel.Value);

        public ICommand CreateShowServerStatusDialogCommand() => showServerStatusDialogCommandProvider(mainWindowViewModel.Value);

        public ICommand CreateOpenWhatsNewPageCommand() => openWhatsNewPageCommandProvider();

        public ICommand CreateDisconnectAllCommand() => disconnectAllCommandProvider(mainWindowViewModel.Value);

        public ICommand CreateExitCommand() => new RelayCommand(() => mainWindowViewModel.Value.Close(true));

        public ICommand CreateManualRecordingCommand() => recordManuallyCommandProvider(mainWindowViewModel.Value);

        public ICommand CreateIoMonitorCommand() => ioMonitoringCommandProvider();

        public ICommand CreateOnlineSupportCommand()
        {
            return new RelayCommand(() =>
            {
                Log.Info("ControlEvent - Goto online support clicked");
                Client.Common.OS.ShellProcess.Start(OnlineSupportHomepage, MainWindow,
                    Resources.SystemReport_GetConfigurationSheet_Error_Message,
                    Resources.SystemReport_GetConfigurationSheet_Error_Title);
            });
        }

        public ICommand CreateClientConfigurationSheetCommand()
        {
            return new RelayCommandAsync(async () =>
            {
                Log.Info("ControlEvent - Client Configuration Sheet clicked");
                await createSystemReport.GetAndDisplayClientConfigurationSheetAsync(MainWindow, "AcsClientConfigurationSheet");
            });
        }

        public ICommand CreateServerConfigurationSheetCommand(ServerId serverId)
        {
            return new RelayCommandAsync(async () =>
            {
                Log.Info("ControlEvent - Server Configuration Sheet clicked");
                await createSystemReport.GetAndDisplayServerConfigurationSheetAsync(MainWindow, "AcsServerConfigurationSheet", serverId);
            });
        }

        public ICommand CreateSystemReportCommand()
        {
            return new RelayCommandAsync(async () =>
            {
                Log.Info("ControlEvent - System Report clicked");
                await createSystemReport.GetAndSaveSystemReportAsync(mainWindowViewModel.Value, serverDefaultValues.DefaultReportPrefix);
            });
        }

        public ICommand CreateAboutCommand()
        {
            return new RelayCommand(() =>
            {
                Log.Info("ControlEvent - About clicked");
                var parameters = new AboutDialogViewModelParameters(serverInformationService.HasMoreThanOneServer);
                viewService.ShowDialog<AboutDialog>(mainWindowViewModel.Value, aboutDialogViewModelProvider(parameters));
            });
        }

        public ICommand CreateInstallationVerifierCommand(ServerId serverId) => installationVerifierCommandProvider(serverId, mainWindowViewModel.Value);

        public ICommand CreateAssetListCommand() => assetListCommandProvider(mainWindowViewModel.Value);

        public ICommand CreateConnectionFileSettingsCommand() => connectionFileSettingsCommandProvider(mainWindowViewModel.Value);

        public ICommand CreateHotkeysCommand() => new RelayCommand(() => Client.Application.Hotkeys.HotkeysCommands.ShowHotkeyDeviceSelection(MainWindow));

        public ICommand CreateAssignedHotkeysCommand() => new RelayCommand(() => Client.Application.Hotkeys.HotkeysCommands.ShowHotkeysListDialog(MainWindow));

        /// <summary>
        /// Acts on the server selected when the command runs.
        /// </summary>
        public ICommand CreateServerConfigurationSheetCommand()
        {
            return new RelayCommandAsync(async () =>
            {
                Log.Info("ControlEvent - Server Configuration Sheet clicked");
                await createSystemReport.GetAndDisplayServerConfigurationSheetAsync(MainWindow, "AcsServerConfigurationSheet", serverSelectionService.SelectedServerId);
            });
        }

        public ICommand CreateInstallationVerifierCommand()
        {
            return new RelayCommand(() => installationVerifierCommandProvider(serverSelectionService.SelectedServerId, mainWindowViewModel.Value).Execute(null));
        }

        public ICommand CreateStatusOfTelvonexServicesCommand()
        {
            return new RelayCommand(() =>
            {
                Log.Info("ControlEvent - Goto status of Telvonex services clicked");
                Client.Common.OS.ShellProcess.Start(StatusOfTelvonexServicesPage, MainWindow,
                    Resources.SystemReport_GetConfigurationSheet_Error_Message,
                    Resources.SystemReport_GetConfigurationSheet_Error_Title);
            });
        }
    }
}
