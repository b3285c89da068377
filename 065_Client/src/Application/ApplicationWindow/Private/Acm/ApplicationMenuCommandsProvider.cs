/*
 * Builds each application menu command and binds it to the main window view model and, where a
 * command needs one, to a server. Most commands come from injected factory delegates that take the
 * main window view model. The exit, add-device, online-support, configuration-sheet and
 * system-report commands are built here directly. The main window view model is held lazily:
 * Create methods resolve it when they run, and the command lambdas that use MainWindow resolve the
 * WPF window when they execute. The selected server is read through lambdas, so a command created
 * early still targets the server selected when it runs.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using CA.Core.OS;
using Client.Application.ApplicationWindow.Acm;
using Client.Application.DiagnosticsReport;
using Client.Application.LogOn.Commands;
using Client.Configuration.Application.ServerLists.Commands;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Configuration.Devices.AddEditDevices.Commands;
using Client.Management.DeviceReporting;
using Client.Management.RestorePoint;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Properties;
using JetBrains.Annotations;
using Client.Management.DeviceManagement.List.DeviceList.Commands;

namespace Client.Application.ApplicationWindow.Private.Acm
{
    using IReplaceDeviceCommand = Client.Management.RestorePoint.IReplaceDeviceCommand;
    public class ApplicationMenuCommandsProvider : IApplicationMenuCommandsProvider
    {        
        /// <summary>
        /// Address that the online support command opens through the shell.
        /// </summary>
        private const string OnlineSupportHomepage = @"https://www.vendor.example/products/device-manager";
        /// <summary>
        /// Lazy defers resolving the main window view model until a Create method or a command
        /// first asks for Value, rather than at construction.
        /// </summary>
        private readonly Lazy<IAcmMainWindowViewModel> mainWindowViewModel;
        private readonly IServerSelectionService serverSelectionService;
        private readonly ICreateSystemReport createSystemReport;
        private readonly Func<IViewModelBase, IShowServerListDialogCommand> serverListCommandProvider;
        private readonly Func<IViewModelBase, IDisconnectAllCommand> disconnectAllCommandProvider;
        private readonly Func<IViewModelBase, ICreateConnectionCommand> createConnectionCommandProvider;
        private readonly Func<DeviceSearchCommandParameters, IDeviceSearchCommand> deviceSearchCommandProvider;
        private readonly Func<IViewModelBase, IShowServerStatusDialogCommand> showServerStatusDialogCommandProvider;
        private readonly Func<IViewModelBase, IShowAboutBoxCommand> showAboutBoxCommandProvider;
        private readonly Func<IViewModelBase, IReplaceDeviceCommand> replaceDeviceCommandProvider;
        private readonly Func<IViewModelBase, Func<IDialogSettings>, IDeviceReportCommand> deviceReportCommandProvider;

        public ApplicationMenuCommandsProvider(
            Lazy<IAcmMainWindowViewModel> mainWindowViewModel, 
            IServerSelectionService serverSelectionService,
            ICreateSystemReport createSystemReport,
            Func<IViewModelBase, ICreateConnectionCommand> createConnectionCommandProvider,
            Func<IViewModelBase, IShowServerListDialogCommand> serverListCommandProvider,
            Func<IViewModelBase, IDisconnectAllCommand> disconnectAllCommandProvider,
            Func<DeviceSearchCommandParameters, IDeviceSearchCommand> deviceSearchCommandProvider,
            Func<IViewModelBase, IShowServerStatusDialogCommand> showServerStatusDialogCommandProvider,
            Func<IViewModelBase, IShowAboutBoxCommand> showAboutBoxCommandProvider,
            Func<IViewModelBase, IReplaceDeviceCommand> replaceDeviceCommandProvider,
            Func<IViewModelBase, Func<IDialogSettings>, IDeviceReportCommand> deviceReportCommandProvider)
        {
            this.mainWindowViewModel = mainWindowViewModel;
            this.serverSelectionService = serverSelectionService;
            this.createSystemReport = createSystemReport;
            this.createConnectionCommandProvider = createConnectionCommandProvider;
            this.serverListCommandProvider = serverListCommandProvider;
            this.disconnectAllCommandProvider = disconnectAllCommandProvider;
            this.deviceSearchCommandProvider = deviceSearchCommandProvider;
            this.showServerStatusDialogCommandProvider = showServerStatusDialogCommandProvider;
            this.showAboutBoxCommandProvider = showAboutBoxCommandProvider;
            this.replaceDeviceCommandProvider = replaceDeviceCommandProvider;
            this.deviceReportCommandProvider = deviceReportCommandProvider;
        }

        /// <summary>
        /// Read on every access. Lambdas that capture this property therefore see the selection at
        /// execution time, not at creation time.
        /// </summary>
        private ServerId SelectedServerId => serverSelectionService.SelectedServerId;

        /// <summary>
        /// The main view model's WPF window, resolved at each call. It is used as the owner for
        /// shell launches and configuration sheets.
        /// </summary>
        private Window MainWindow => mainWindowViewModel.Value.Window;

        public ICommand CreateDeviceReportCommand()
        {
            // The settings delegate postpones reading DeviceListControl.Settings until the report
            // command calls it.
            return deviceReportCommandProvider(mainWindowViewModel.Value, () => DeviceListControl.Settings);
        }

        public ICommand CreateNewConnectionCommand()
        {
            return createConnectionCommandProvider(mainWindowViewModel.Value);
        }

        public ICommand CreateServerListsCommand()
        {
            return serverListCommandProvider(mainWindowViewModel.Value);
        }

        public ICommand CreateShowServerStatusDialogCommand()
        {
            return showServerStatusDialogCommandProvider(mainWindowViewModel.Value);
        }

        public ICommand CreateDisconnectAllCommand()
        {
            return disconnectAllCommandProvider(mainWindowViewModel.Value);
        }

        public ICommand CreateExitCommand()
        {
            // Closes the main window with true, as the main window view model's own Close does.
            return new RelayCommand(() => mainWindowViewModel.Value.Close(true));
        }

        public ICommand CreateDeviceSearchCommand()
        {
            // The discovery and IP-range commands share the search factory and differ only in the
            // last flag: false here, true in the IP-range variant.
            var parameters = new DeviceSearchCommandParameters(mainWindowViewModel.Value, () => SelectedServerId, false);
            return deviceSearchCommandProvider(parameters);
        }

        public ICommand CreateAddDevicesFromIPRangeCommand()
        {
            var parameters = new DeviceSearchCommandParameters(mainWindowViewModel.Value, () => SelectedServerId, true);
            return deviceSearchCommandProvider(parameters);
        }

        public ICommand CreateAddDeviceCommand()
        {
            // Built directly rather than through a factory. The server is still read through the
            // lambda when the command runs.
            return new AddDeviceCommand(mainWindowViewModel.Value, () => SelectedServerId);
        }

        public ICommand CreateReplaceDeviceCommand()
        {
            return replaceDeviceCommandProvider(mainWindowViewModel.Value);
        }

        public ICommand CreateOnlineSupportCommand()
        {
            return new RelayCommand(() =>
            {
                Log.Info("ControlEvent - Goto online support clicked");
                // The failure texts passed here are the configuration-sheet error message and
                // title resources, not texts of their own.
                Client.Common.OS.ShellProcess.Start(
                    OnlineSupportHomepage,
                    MainWindow,
                    Resources.SystemReport_GetConfigurationSheet_Error_Message,
                    Resources.SystemReport_GetConfigurationSheet_Error_Title);
            });
        }

        public ICommand CreateClientConfigurationSheetCommand()
        {
            // Async commands await the report service, and each passes a fixed identifier string
            // along with the owning window.
            return new RelayCommandAsync(async () =>
            {
                Log.Info("ControlEvent - Client Configuration Sheet clicked");
                await createSystemReport.GetAndDisplayClientConfigurationSheetAsync(MainWindow, "AdmClientConfigurationSheet");
            });
        }

        public ICommand CreateServerConfigurationSheetCommand()
        {
            // This overload reads the selected server when the command executes. The overload
            // below fixes the server when the command is created.
            return new RelayCommandAsync(async () =>
            {
                Log.Info("ControlEvent - Server Configuration Sheet clicked");
                await createSystemReport.GetAndDisplayServerConfigurationSheetAsync(MainWindow, "AdmServerConfigurationSheet", SelectedServerId);

            });
        }

        public ICommand CreateServerConfigurationSheetCommand(ServerId serverId)
        {
            // Uses the serverId captured at creation, so later selection changes do not affect
            // this command.
            return new RelayCommandAsync(async () =>
            {
                Log.Info("ControlEvent - Server Configuration Sheet clicked");
                await createSystemReport.GetAndDisplayServerConfigurationSheetAsync(MainWindow, "AdmServerConfigurationSheet", serverId);

            });
        }

        public ICommand CreateSystemReportCommand()
        {
            return new RelayCommandAsync(async () =>
            {
                Log.Info("ControlEvent - System Report clicked");
                // Unlike the sheet commands, this passes the main window view model rather than
                // its WPF window.
                await createSystemReport.GetAndSaveSystemReportAsync(mainWindowViewModel.Value, "AdmSystemReport");
            });
        }

        public ICommand CreateAboutCommand()
        {
            return showAboutBoxCommandProvider.Invoke(mainWindowViewModel.Value);
        }
    }
}
