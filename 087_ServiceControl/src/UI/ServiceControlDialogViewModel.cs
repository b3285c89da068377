/*
 * View model for the service control dialog. It builds five child view models from factories and
 * shares the modification lock with the general and database children. On load it restores any
 * window placement from startup options and fills the children from the stored server
 * configuration. The ServerSettings property works the other way: it assembles settings from what
 * the user entered. After a save, the save result handler reloads the stored values, locks editing
 * and offers to restart the service.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using ServiceControl.Configuration;
using ServiceControl.Data;
using ServiceControl.Process;
using ServiceControl.UI.Certificate;
using ServiceControl.UI.Database;
using ServiceControl.UI.General;
using ServiceControl.UI.Status;
using ServiceControl.UI.Tools;

// ReSharper disable VirtualMemberCallInConstructor

namespace ServiceControl.UI
{
	public partial class ServiceControlDialogViewModel : WindowViewModelBase, IServiceControlDialogViewModel
	{
		/// <summary>
		/// Raised by OnUnloaded(EventArgs) after IsLoaded has been reset to false.
		/// </summary>
		public event EventHandler<EventArgs> Unloaded;

		public bool IsLoaded { get; private set; }

		public ICommand SaveCommand { get; private set; }

		public ICommand DefaultValuesCommand { get; private set; }

		public string Title { get; }

		/// <summary>
		/// The selected tab; OnLoaded restores it from the startup options when they are present.
		/// </summary>
		public int SelectedIndex
		{
			get => Get<int>();
			set => Set(value);
		}

		/// <summary>
		/// The setter forwards the value to the general and database children so their editors lock
		/// with the dialog. SaveExecuted sets it to false after a successful save.
		/// </summary>
		public bool IsModificationsAllowed
		{
			get => Property(() => IsModificationsAllowed);
			set
			{
				Property(() => IsModificationsAllowed, value);
				GeneralControlViewModel.IsModificationsAllowed = value;
				DatabaseControlViewModel.IsModificationsAllowed = value;
			}
		}

		public IGeneralControlViewModel GeneralControlViewModel { get; }

		public IDatabaseControlViewModel DatabaseControlViewModel { get; }

		public IToolsControlViewModel ToolsControlViewModel { get; }
		
		public IStatusControlViewModel StatusControlViewModel { get; }

		public ICertificateControlViewModel CertificateControlViewModel { get; }

		/// <summary>
		/// Built from the children's current input, not from stored configuration. Port text is
		/// parsed with the invariant culture: "8080" gives 8080, and text that is not an integer
		/// makes int.Parse throw FormatException.
		/// </summary>
		private ServerSettings ServerSettings
		{
			get
			{
				var settings = new ServerSettings
				{
					ServerFriendlyName = GeneralControlViewModel.ServerName,
					ServerPort = int.Parse(GeneralControlViewModel.ServerHttpPort, CultureInfo.InvariantCulture),
					BackupCount = DatabaseControlViewModel.DaysToKeepBackup,
					BackupDir = DatabaseControlViewModel.BrowseViewModel.Path
				};

				// Only a product with a reverse proxy (not ACM) has these settings.
				if (GeneralControlViewModel.ShowReverseProxyPortSetting)
				{
					settings.ReverseProxyPort = int.Parse(GeneralControlViewModel.ReverseProxyPort, CultureInfo.InvariantCulture);
					// The internal port is the server port plus a configured offset. For example,
					// server port 8000 with offset 2 gives 8002.
					settings.ReverseProxyPortInternal = settings.ServerPort + serverConfiguration.GetReverseProxyPortInternalOffset();
					settings.IsFirewallConfigured = GeneralControlViewModel.IsFirewallConfigured;
				}

				return settings;
			}
		}

		/// <summary>
		/// A changed base port means the database service must restart, not only the main service.
		/// SaveExecuted uses this to choose the restart command.
		/// </summary>
		private bool IsDatabaseServiceRebootRequired => GeneralControlViewModel.IsBasePortChanged;

		private readonly IServerConfiguration serverConfiguration;
		private readonly IDispatcherService dispatcherService;
		private readonly IViewService viewService;
		private readonly IServiceCommands serviceCommands;
		private readonly IStartupService startupService;

		/// <summary>
		/// Commands are created only after every child view model exists. The general child is the
		/// only one that receives the service status.
		/// </summary>
		public ServiceControlDialogViewModel(IServerConfiguration serverConfiguration, IServiceControlConfiguration serviceControlConfiguration, IDispatcherService dispatcherService, IViewService viewService,
			IServiceCommands serviceCommands, IStartupService startupService, IAcsServiceStatus serviceStatus, Func<IStatusControlViewModel> statusControlViewModelProvider,
			Func<IAcsServiceStatus, IGeneralControlViewModel> generalControlViewModelProvider, Func<IDatabaseControlViewModel> databaseControlViewModelProvider,
			Func<IToolsControlViewModel> toolsControlViewModelProvider, Func<ICertificateControlViewModel> certificateControlViewModelProvider)
		{
			this.serverConfiguration = serverConfiguration;
			this.dispatcherService = dispatcherService;
			this.viewService = viewService;
			this.serviceCommands = serviceCommands;
			this.startupService = startupService;

			Title = serviceControlConfiguration.ApplicationTitle;

			StatusControlViewModel = statusControlViewModelProvider();
			GeneralControlViewModel = generalControlViewModelProvider(serviceStatus);
			DatabaseControlViewModel = databaseControlViewModelProvider();
			ToolsControlViewModel = toolsControlViewModelProvider();
			CertificateControlViewModel = certificateControlViewModelProvider();

			CreateCommands();
		}

		public override void OnLoaded()
		{
			base.OnLoaded();

			Log.Info("OnLoaded, StartupOptions = {0}", startupService.StartupOptions);
			IsLoaded = true;
			// When startup options are present, the saved tab, position and window state are
			// applied to the main window before the values are loaded.
			if (startupService.StartupOptions != null)
			{
				Log.Info("Setting tab index on restart, tab index = '{0}'", startupService.StartupOptions.TabIndex);
				SelectedIndex = startupService.StartupOptions.TabIndex;
				Application.Current.MainWindow.Left = startupService.StartupOptions.Left;
				Application.Current.MainWindow.Top = startupService.StartupOptions.Top;
				Application.Current.MainWindow.WindowState = startupService.StartupOptions.WindowState;
			}

			// Every load repopulates the children from stored configuration, so whatever they held
			// before is overwritten.
			UpdateValues(FetchServerSettings());
		}

		public override void OnUnloaded()
		{
			base.OnUnloaded();
			IsLoaded = false;
			OnUnloaded(EventArgs.Empty);
		}

		/// <summary>
		/// The general child receives the whole settings object, while the database child gets only
		/// the backup directory and count.
		/// </summary>
		internal void UpdateValues(ServerSettings serverSettings)
		{
			GeneralControlViewModel.PopulateValues(serverSettings);
			DatabaseControlViewModel.PopulateValues(serverSettings.BackupDir, serverSettings.BackupCount);
		}

		protected virtual void OnUnloaded(EventArgs e)
		{
			Unloaded?.Invoke(this, e);
		}

		/// <summary>
		/// Evaluation short-circuits: if general validation fails, database validation does not
		/// run.
		/// </summary>
		protected override bool OnValidate()
		{
			return base.OnValidate() && GeneralControlViewModel.Validate() && DatabaseControlViewModel.Validate();
		}

		/// <summary>
		/// Mirrors the ServerSettings property but reads stored values. The reverse proxy fields
		/// are filled only when the general child shows that setting, and otherwise keep their
		/// defaults.
		/// </summary>
		private ServerSettings FetchServerSettings()
		{
			var settings = new ServerSettings
			{
				BackupCount = serverConfiguration.DetermineBackupCount(),
				BackupDir = serverConfiguration.DetermineBackupDirectory(),
				ServerFriendlyName = serverConfiguration.DetermineServerFriendlyName(),
				ServerPort = serverConfiguration.DetermineServerPortNumber()
			};

			if (GeneralControlViewModel.ShowReverseProxyPortSetting)
			{
				settings.ReverseProxyPort = serverConfiguration.DetermineReverseProxyPortNumber();
				settings.ReverseProxyPortInternal = serverConfiguration.DetermineReverseProxyPortInternalNumber();
				settings.IsFirewallConfigured = serverConfiguration.DetermineIsFirewallConfigured();
			}

			return settings;
		}

		private void SaveExecuted(bool wasSuccessful)
		{
			// On failure the error box is shown on the UI thread, and the children and lock state
			// are left as they were.
			if (!wasSuccessful)
			{
				dispatcherService.DispatchOnUIThread(() => viewService.ShowMessageBox(this, Properties.Resources.Save_Error, Title, MessageBoxButton.OK, MessageBoxImage.Error));
				return;
			}

			// Read before UpdateValues, so the choice of restart command reflects the edits that
			// were just saved rather than the reloaded values.
			var databaseRebootRequired = IsDatabaseServiceRebootRequired;
			UpdateValues(FetchServerSettings());
			var restartCommand = StatusControlViewModel.RestartAcsServiceCommand;
			if (databaseRebootRequired)
			{
				restartCommand = StatusControlViewModel.RestartDatabaseServiceCommand;
			}

			// Editing is locked whether or not a prompt appears. The yes/no question is asked only
			// when the chosen restart command can execute, and only Yes runs it, with true as the
			// parameter.
			dispatcherService.DispatchOnUIThread(() =>
			{
				//forcing save and close buttons to be disabled after save until service has be restarted
				IsModificationsAllowed = false;
				if (restartCommand.CanExecute(null))
				{
					var action = viewService.ShowMessageBox(this, databaseRebootRequired ? Properties.Resources.SettingsChanged_DatabaseServiceRestartRequired : Properties.Resources.SettingsChanged_ServiceRestartRequired, Title, MessageBoxButton.YesNo, MessageBoxImage.Question);
					if (action == MessageBoxResult.Yes)
					{
						restartCommand.Execute(true);
						return;
					}
				}
			});

			// Makes WPF re-query CanExecute so the command-bound buttons pick up the changed
			// state.
			CommandManager.InvalidateRequerySuggested();
		}
	}
}
