/*
 * Backs the settings window. It builds the status, general, database and tools child view models,
 * plus a developer one only when the developer API is supported. It fills them with values read
 * from the server configuration. On load it restores the tab and window placement from the startup
 * options, then calls UpdateValues with the results of FetchServerSettings and
 * FetchWebServiceSettings. The ServerSettings and WebServiceSettings properties work the other
 * way, building settings objects from what the children hold now. IsModificationsAllowed is the
 * shared edit switch: it gates Save and reset-to-defaults, is pushed down to the editable
 * children, and SaveExecuted clears it after a successful save.
 */
using Admin.Configuration;
using Admin.Data;
using Admin.Process;
using Admin.UI.Database;
using Admin.UI.General;
using Admin.UI.Status;
using Admin.UI.Tools;
using Telvonex.Core.Logging;
using Telvonex.Core.Utils.Reflection;
using Telvonex.Net;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CA.Core.Caching;
using CA.Core.DeploymentAgent;
using Telvonex.UI.Wpf.Behaviors;
using DatabaseMaintenance.Installer;
using System;
using System.Globalization;
using System.IO;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Input;

namespace Admin.UI
{
    public partial class ServiceControlDialogViewModel : WindowViewModelBase, IServiceControlDialogViewModel
    {
        private readonly IServerConfiguration serverConfiguration;
        private readonly IAdminConfiguration adminConfiguration;
        private readonly IDispatcherService dispatcherService;
        private readonly IViewService viewService;
        private readonly IServiceCommands serviceCommands;
        private readonly IStartupService startupService;
        private readonly IDeploymentAgentService deploymentAgentService;

        /// <summary>
        /// Each child view model comes from a provider delegate called once here.
        /// DeveloperControlViewModel stays null unless IsSupportingDeveloperApi is set, which is
        /// why each later use of it checks that flag first.
        /// </summary>
        public ServiceControlDialogViewModel(
            IServerConfiguration serverConfiguration,
            IAdminConfiguration adminConfiguration,
            IDispatcherService dispatcherService,
            IViewService viewService,
            IServiceCommands serviceCommands,
            IStartupService startupService,
            IDeploymentAgentService deploymentAgentService,
            Func<IStatusControlViewModel> statusControlViewModelProvider,
            Func<IGeneralControlViewModel> generalControlViewModelProvider,
            Func<IDatabaseControlViewModel> databaseControlViewModelProvider,
            Func<IToolsControlViewModel> toolsControlViewModelProvider
            )
        {
            this.serverConfiguration = serverConfiguration;
            this.adminConfiguration = adminConfiguration;
            this.dispatcherService = dispatcherService;
            this.viewService = viewService;
            this.serviceCommands = serviceCommands;
            this.startupService = startupService;
            this.deploymentAgentService = deploymentAgentService;

            Title = adminConfiguration.ApplicationTitle;

            StatusControlViewModel = statusControlViewModelProvider();
            GeneralControlViewModel = generalControlViewModelProvider();
            DatabaseControlViewModel = databaseControlViewModelProvider();
            ToolsControlViewModel = toolsControlViewModelProvider();

            // Initialize the feature-specific child ViewModel.
            if (adminConfiguration.IsSupportingDeveloperApi)
            {
                DeveloperControlViewModel = new Developer.DeveloperControlViewModel();
            }

            CreateCommands();
        }

        public event EventHandler<EventArgs> Unloaded;

        public bool IsLoaded { get; private set; }

        public ICommand SaveCommand { get; private set; }

        public ICommand DefaultValuesCommand { get; private set; }

        public string Title { get; }

        public int SelectedIndex
        {
            get => Get<int>(nameof(SelectedIndex));
            set => Set(value, nameof(SelectedIndex));
        }

        /// <summary>
        /// CanSaveExecute and CanResetToDefaultExecute both return this flag, so changing it
        /// enables or disables both commands at once.
        /// </summary>
        public bool IsModificationsAllowed
        {
            get => Property(() => IsModificationsAllowed);
            set
            {
                Property(() => IsModificationsAllowed, value);

                // Need to inform all the children because Save and Reset buttons visibility are enabled/disabled based on this change.
                GeneralControlViewModel.IsModificationsAllowed = value;
                DatabaseControlViewModel.IsModificationsAllowed = value;
                // This guard is needed because DeveloperControlViewModel is null when the
                // developer API is unsupported.
                if (adminConfiguration.IsSupportingDeveloperApi)
                {
                    DeveloperControlViewModel.IsModificationsAllowed = value;
                }
            }
        }

        public IGeneralControlViewModel GeneralControlViewModel { get; }
        public Developer.IDeveloperControlViewModel DeveloperControlViewModel { get; }
        public IDatabaseControlViewModel DatabaseControlViewModel { get; }
        public IToolsControlViewModel ToolsControlViewModel { get; }
        public IStatusControlViewModel StatusControlViewModel { get; }

        /// <summary>
        /// Builds a new settings object from the children's current edits on each read. int.Parse
        /// throws on empty or non-numeric HTTP port text, so this getter expects that field to be
        /// valid. The proxy port uses TryParse instead, so "" gives ProxyPort = null while "8080"
        /// gives 8080.
        /// </summary>
        private ServerSettings ServerSettings
        {
            get
            {
                var settings = new ServerSettings
                {
                    ServerFriendlyName = GeneralControlViewModel.ServerName,
                    ServerPort = int.Parse(GeneralControlViewModel.ServerHttpPort, CultureInfo.InvariantCulture),
                    ProxyType = GeneralControlViewModel.ProxyType,
                    Proxy = GeneralControlViewModel.ProxyAddress,
                    ProxyPort = int.TryParse(GeneralControlViewModel.ProxyPort, out int proxyPort) ? (int?)proxyPort : null,
                    ProxyBypass = GeneralControlViewModel.IsBypassingLocal,
                    ProxyExceptions = GeneralControlViewModel.ProxyExceptions,
                    BackupCount = DatabaseControlViewModel.DaysToKeepBackup,
                    BackupDir = DatabaseControlViewModel.BrowseViewModel.Path,
                };

                return settings;
            }
        }

        /// <summary>
        /// Returns null when the developer API is unsupported, matching FetchWebServiceSettings.
        /// When the API is supported but switched off, the port falls back to the value in
        /// configuration and metadata exchange and SSL are forced off. In that case the developer
        /// tab's port text is never parsed.
        /// </summary>
        private WebServiceSettings WebServiceSettings
        {
            get
            {
                // The WebServicesSettings are all developer-relevant.
                if (!adminConfiguration.IsSupportingDeveloperApi)
                {
                    return null;
                }

                var settings = new WebServiceSettings
                {
                    UseWebServices = DeveloperControlViewModel.IsDeveloperApiEnabled,
                };

                if (DeveloperControlViewModel.IsDeveloperApiEnabled)
                {
                    settings.WebServicePort = int.Parse(DeveloperControlViewModel.DeveloperApiPort, CultureInfo.InvariantCulture);
                    settings.UseMetadataExchange = DeveloperControlViewModel.IsMetadataExchangeEnabled;
                    settings.UseSsl = DeveloperControlViewModel.IsSslEnabled;
                }
                else
                {
                    settings.WebServicePort = serverConfiguration.DetermineWebServicePort();
                    settings.UseMetadataExchange = false;
                    settings.UseSsl = false;
                }

                return settings;
            }
        }


        /// <summary>
        /// Marks the window as loaded. When startup options exist, it restores the selected tab and
        /// the main window's position and state. It then fills each child from the current
        /// configuration.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();
            Log.Info("OnLoaded, StartupOptions = {0}", startupService.StartupOptions);
            IsLoaded = true;

            // Restore tab index on restart.
            if (startupService.StartupOptions != null)
            {
                Log.Info("Setting tab index on restart, tab index = '{0}'", startupService.StartupOptions.TabIndex);
                SelectedIndex = startupService.StartupOptions.TabIndex;
                System.Windows.Application.Current.MainWindow.Left = startupService.StartupOptions.Left;
                System.Windows.Application.Current.MainWindow.Top = startupService.StartupOptions.Top;
                System.Windows.Application.Current.MainWindow.WindowState = startupService.StartupOptions.WindowState;
            }

            UpdateValues(FetchServerSettings(), FetchWebServiceSettings());
        }

        /// <summary>
        /// Clears IsLoaded before raising Unloaded through the overridable OnUnloaded(EventArgs),
        /// so handlers see the window as already unloaded.
        /// </summary>
        public override void OnUnloaded()
        {
            base.OnUnloaded();
            IsLoaded = false;

            // Notify the listeners about the unloading of this Window.
            OnUnloaded(EventArgs.Empty);
        }

        /// <summary>
        /// The general child gets the whole ServerSettings, the database child only the backup
        /// directory and count, and the developer child the web-service settings. serverSettings is
        /// dereferenced directly and must not be null. webServiceSettings may be null and is passed
        /// on only when the developer API is supported.
        /// </summary>
        internal void UpdateValues(ServerSettings serverSettings, WebServiceSettings webServiceSettings)
        {
            GeneralControlViewModel.PopulateValues(serverSettings);

            DatabaseControlViewModel.PopulateValues(serverSettings.BackupDir, serverSettings.BackupCount);

            if (adminConfiguration.IsSupportingDeveloperApi)
            {
                DeveloperControlViewModel.PopulateValues(webServiceSettings);
            }
        }

        protected virtual void OnUnloaded(EventArgs e)
        {
            Unloaded?.Invoke(this, e);
        }
        /// <summary>
        /// Validates the base first, then each editable child in order. Because &amp;&amp;
        /// short-circuits, once one returns false the children after it are not validated. The
        /// tools and status children are not part of validation.
        /// </summary>
        protected override bool OnValidate()
        {
            if (adminConfiguration.IsSupportingDeveloperApi)
            {
                return base.OnValidate() && ((IViewModelBase)GeneralControlViewModel).Validate() && ((IViewModelBase)DeveloperControlViewModel).Validate() && ((IViewModelBase)DatabaseControlViewModel).Validate();
            }


            return base.OnValidate() && ((IViewModelBase)GeneralControlViewModel).Validate() && ((IViewModelBase)DatabaseControlViewModel).Validate();
        }

        /// <summary>
        /// Reads each value fresh from the server configuration; the proxy type is cast to the
        /// ProxyType enum.
        /// </summary>
        private ServerSettings FetchServerSettings()
        {
            return new ServerSettings
            {
                BackupCount = serverConfiguration.DetermineBackupCount(),
                BackupDir = serverConfiguration.DetermineBackupDirectory(),
                Proxy = serverConfiguration.DetermineProxyHost(),
                ProxyBypass = serverConfiguration.DetermineProxyBypassLocals(),
                ProxyExceptions = serverConfiguration.DetermineProxyExceptions(),
                ProxyPort = serverConfiguration.DetermineProxyPort(),
                ProxyType = (ProxyType)serverConfiguration.DetermineProxyType(),
                ServerFriendlyName = serverConfiguration.DetermineServerFriendlyName(),
                ServerPort = serverConfiguration.DetermineServerPortNumber(),
            };
        }

        /// <summary>
        /// Returns null when the developer API is unsupported, so in that case UpdateValues never
        /// hands it to a child.
        /// </summary>
        private WebServiceSettings FetchWebServiceSettings()
        {
            if (adminConfiguration.IsSupportingDeveloperApi)
            {
                return new WebServiceSettings
                {
                    UseMetadataExchange = serverConfiguration.DetermineUseMetadataExchange(),
                    UseSsl = serverConfiguration.DetermineUseSsl(),
                    UseWebServices = serverConfiguration.DetermineUseWebServices(),
                    WebServicePort = serverConfiguration.DetermineWebServicePort(),
                };
            }
            return null;
        }

        /// <summary>
        /// Completion handler that receives the save result. On failure it only shows the error box
        /// on the UI thread, leaving the edits and IsModificationsAllowed unchanged.
        /// </summary>
        private void SaveExecuted(bool wasSuccessful)
        {
            if (!wasSuccessful)
            {
                dispatcherService.DispatchOnUIThread(() => viewService.ShowMessageBox(this, Properties.Resources.Save_Error, Title, MessageBoxButton.OK, MessageBoxImage.Error));
                return;
            }

            // Since the Service might throw an error and the values can be different than the ones supplied on this window
            UpdateValues(FetchServerSettings(), FetchWebServiceSettings());

            // Locks editing first, which disables Save and reset. The restart question is asked
            // only when the restart command can run, and the restart happens only on Yes.
            dispatcherService.DispatchOnUIThread(() =>
                                                 {
                                                     IsModificationsAllowed = false;
                                                     if (StatusControlViewModel.RestartServiceCommand.CanExecute(null) && viewService.ShowMessageBox(this, Properties.Resources.SettingsChanged, Title, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                                                     {
                                                         StatusControlViewModel.RestartServiceCommand.Execute(null);
                                                     }
                                                 });

            // Asks WPF to re-query CanExecute, so buttons bound to the commands refresh without
            // waiting for the next input event.
            CommandManager.InvalidateRequerySuggested();
        }

        private bool CanSaveExecute()
        {
            return IsModificationsAllowed;
        }
        /// <summary>
        /// Returns a newly built ServerSettings taken from the current edits through the private
        /// property.
        /// </summary>
        private ServerSettings SaveFunc()
        {
            return ServerSettings;
        }
        /// <summary>
        /// Returns null when the developer API is unsupported.
        /// </summary>
        private WebServiceSettings SaveFunc2()
        {
            return WebServiceSettings;
        }
        /// <summary>
        /// Shares its gate with CanSaveExecute.
        /// </summary>
        private bool CanResetToDefaultExecute()
        {
            return IsModificationsAllowed;
        }
    }
}
