/*
 * Drives the configuration page that turns health monitoring on or off for the selected server and
 * shows its current state. The page reacts to server selection, connection changes and system
 * messages only between OnLoaded and OnUnloaded. Every refresh goes through Update, which cancels
 * the previous refresh's token before starting UpdateAsync for the current server. The enable and
 * disable commands run the facade call inside a progress dialog and then refresh, while a shared
 * flag makes both commands report they cannot execute. Messages about systems being added or
 * removed update the stored VMS address, the activation flag and the pending offboard warning that
 * the disable path checks.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.Web;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using CA.Core.FeatureToggling;
using Telvonex.UI.UIDispatcher;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.Services.NorraRia;
using WindowsClientApi.Services.TelvonexConnect;
using TelvonexConnectSystemAddedEventArgs = WindowsClientApi.Services.NorraRia.NorraRiaSystemAddedEventArgs;
using TelvonexConnectSystemRemovedEventArgs = WindowsClientApi.Services.NorraRia.NorraRiaSystemRemovedEventArgs;

namespace Client.Configuration.ConnectedServices.HealthMonitoring
{
	internal class HealthMonitoringViewModel : ConnectedServicesConfigurationItemBase
	{
		/// <summary>
		/// Both terms addresses are only opened in the browser by their commands.
		/// </summary>
		private static readonly Uri AdditionalTermsOfUserUrl = new Uri("https://www.vendor.example/r/sa_acs_shm_atu");
		private static readonly Uri GeneralTermsOfUse = new Uri("https://www.vendor.example/r/sa_acs_shm_gtu");

		private readonly IProgressService progressService;
		private readonly ITelvonexConnectFacade telvonexConnectFacade;
		private readonly IViewService viewService;
		private readonly IEventMessenger eventMessenger;
		private readonly RemovedResultMessageCreator removedResultMessageCreator;
		private readonly IBrowserStarter browserStarter;
		private readonly IDispatcherService dispatcherService;
		private readonly IServerInformationService serverInformationService;
		private readonly Func<Uri, HealthMonitoringEnabledDialogViewModel> healthMonitoringDialogProvider;

		/// <summary>
		/// Registration address from the last state fetch or successful enable; CompleteActivation
		/// opens it and only logs while it is null.
		/// </summary>
		private Uri? registrationUri;
		/// <summary>
		/// Set by the state fetch and by the system-added message; while null after enabling,
		/// activation counts as incomplete, and the go-to command falls back to the fixed connect
		/// address.
		/// </summary>
		private Uri? vmsUri;
		/// <summary>
		/// Token source of the refresh in flight; replaced on every Update and cancelled on unload,
		/// so an earlier fetch sees a cancelled token.
		/// </summary>
		private CancellationTokenSource? updateCts;
		/// <summary>
		/// True while an enable or disable runs; the shared can-execute check returns false while
		/// it is set.
		/// </summary>
		private bool changingHealthMonitoringState;
		private bool waitingForOffboardMessage;

		/// <summary>
		/// Starts empty; while it is empty, Update starts no fetch.
		/// </summary>
		private ServerId serverId = ServerId.Empty;

		public HealthMonitoringViewModel(
			IConfigServerSelectionControlViewModel serverSelectionControlViewModel,
			IProgressService progressService,
			ITelvonexConnectFacade telvonexConnectFacade,
			IViewService viewService,
			IEventMessenger eventMessenger,
			Func<Uri, HealthMonitoringEnabledDialogViewModel> healthMonitoringDialogProvider,
			RemovedResultMessageCreator removedResultMessageCreator,
			IBrowserStarter browserStarter,
			IDispatcherService dispatcherService,
			IServerInformationService serverInformationService)
			: base(viewService)
		{
			this.progressService = progressService;
			this.telvonexConnectFacade = telvonexConnectFacade;
			this.viewService = viewService;
			this.eventMessenger = eventMessenger;
			this.healthMonitoringDialogProvider = healthMonitoringDialogProvider;
			this.removedResultMessageCreator = removedResultMessageCreator;
			this.browserStarter = browserStarter;
			this.dispatcherService = dispatcherService;
			this.serverInformationService = serverInformationService;

			GotoTelvonexConnectCommand = new RelayCommand(GotoTelvonexConnect);
			AdditionalTermsOfUseCommand = new RelayCommand(OpenAdditionalTermsOfUse);
			GeneralTermsOfUseCommand = new RelayCommand(OpenGeneralTermsOfUse);
			CompleteActivationCommand = new RelayCommand(CompleteActivation);
			// Both state-changing commands use one can-execute check, so neither can start while
			// the other is running.
			EnableHealthMonitoringCommand = new RelayCommandAsync(ShowEnablingHealthMonitoringDialogAsync, CanChangeHealthMonitoringState);
			DisableHealthMonitoringCommand = new RelayCommandAsync(ShowDisableHealthMonitoringDialogAsync, CanChangeHealthMonitoringState);

			ServerSelectionViewModel = serverSelectionControlViewModel;
			// The server selector uses the same permission rule as the page itself.
			ServerSelectionViewModel.HasPermission = HasAccess;

			IsEnabled = true;
		}

		public override string HelpTopic => "t10130552";

		public override string AutomationId => "health_monitoring_config_item";

		public override string TelemetryName => UserInteractionTelemetryResources.SystemHealthMonitoring;

		public static string TelvonexConnectAddress => "https://connect.vendor.example";

		public override string Title => Resources.SystemHealthMonitoring;

		public override WindowsClientApi.Common.ProductionStatus ProductionStatus => WindowsClientApi.Common.ProductionStatus.Preview;

		public override string ToolTip => Resources.HealthMonitoring_ToolTip;

		public ICommand GotoTelvonexConnectCommand { get; }

		public ICommand AdditionalTermsOfUseCommand { get; }

		public ICommand GeneralTermsOfUseCommand { get; }

		public ICommand CompleteActivationCommand { get; }

		public ICommand EnableHealthMonitoringCommand { get; }

		public ICommand DisableHealthMonitoringCommand { get; }

		public override ConfigureItemId NavigationId => ConfigureItemId.HealthMonitoring;

		public IConfigServerSelectionControlViewModel ServerSelectionViewModel
		{
			get => Get<IConfigServerSelectionControlViewModel>();
			private set => Set(value);
		}

		public bool IsEnabled
		{
			get => Get<bool>();
			set => Set(value);
		}

		public bool IsLoading
		{
			get => Get<bool>();
			set => Set(value);
		}

		public bool NeedToCompleteActivation
		{
			get => Get<bool>();
			set => Set(value);
		}

		public bool IsHealthMonitoringEnabled
		{
			get => Get<bool>();
			private set => Set(value);
		}

		public bool IsHealthMonitoringExternallyInstalled
		{
			get => Get<bool>();
			set => Set(value);
		}


		public bool IsChecked
		{
			get => Get<bool>();
			set => Set(value);
		}

		public override object?[] GetFilterableObjects()
			=> new object?[]
			{
				this.Title
			};

		/// <summary>
		/// Access needs both system management rights and the development feature toggle to be on.
		/// </summary>
		public override bool HasAccess(TotalUserPermissionsDto permissions)
			=> permissions.CanManageSystem && DevelopmentFeatures.OldHealthMonitoringConfigurationPage;

		public override void OnLoaded()
		{
			base.OnLoaded();
			// Handlers are attached here and removed in OnUnloaded, so these events reach the page
			// only while it is loaded.
			ServerSelectionViewModel.ServerSelectionChanged += this.OnServerSelectionChanged;
			ServerSelectionViewModel.SelectedServerConnectionStateChanged += this.OnSelectedServerConnectionStatusChanged;

			var selectedServerId = ServerSelectionViewModel.SelectedServerId;
			if (selectedServerId != ServerId.Empty)
			{
				// Controls are enabled only if the selected server is connected; with no selection
				// nothing is fetched here.
				IsEnabled = this.serverInformationService.IsConnected(selectedServerId);
				// The same server as before the unload is refreshed here, because the unload
				// cancelled its refresh and ChangeServer skips a server that is already set.
				if (selectedServerId == serverId)
					this.Update();
				else
					this.ChangeServer(selectedServerId);
			}

			eventMessenger.Subscribe<TelvonexConnectSystemAddedEventArgs>(OnTelvonexConnectSystemAdded);
			eventMessenger.Subscribe<TelvonexConnectSystemRemovedEventArgs>(OnTelvonexConnectSystemRemoved);
		}

		public override void OnUnloaded()
		{
			base.OnUnloaded();
			ServerSelectionViewModel.ServerSelectionChanged -= this.OnServerSelectionChanged;
			ServerSelectionViewModel.SelectedServerConnectionStateChanged -= this.OnSelectedServerConnectionStatusChanged;

			eventMessenger.Unsubscribe<TelvonexConnectSystemAddedEventArgs>(OnTelvonexConnectSystemAdded);
			eventMessenger.Unsubscribe<TelvonexConnectSystemRemovedEventArgs>(OnTelvonexConnectSystemRemoved);

			// The source is set to null after disposal, so a later Update or unload never cancels
			// a disposed source.
			if (updateCts is not null)
			{
				updateCts.Cancel();
				updateCts.Dispose();
				updateCts = null;
			}
		}

		public void ChangeServer(ServerId id)
		{
			// Reselecting the current server is ignored; an event carrying the same id causes no
			// extra fetch.
			if (id == serverId)
				return;
			serverId = id;
			Update();
		}

		private bool CanChangeHealthMonitoringState() => !changingHealthMonitoringState;

		private async Task ShowEnablingHealthMonitoringDialogAsync()
		{
			Log.Info("ControlEvent - Enable health monitoring button clicked");
			// Set before the progress dialog opens and cleared only after the refresh below has
			// been started.
			changingHealthMonitoringState = true;

			await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
			{
				model.Title = Title;
				model.Message = Resources.EnablingHealthMonitoring;
				model.AddErrorMessage<Exception>(Resources.EnablingHealthMonitoringFailed);

				await EnableHealthMonitoringAsync(ct);
			}, UserInteractionTelemetryResources.EnablingSystemHealthMonitoring);

			// The refresh replaces the flags set by the enable path with the state the server
			// reports.
			Update();

			changingHealthMonitoringState = false;
		}

		private async Task ShowDisableHealthMonitoringDialogAsync()
		{
			Log.Info("ControlEvent - Disable health monitoring button clicked");

			// Declining returns before the flag is set, leaving both commands available.
			if (ShowDisableHealthMonitoringConfirmationDialog() != MessageBoxResult.Yes)
				return;

			changingHealthMonitoringState = true;

			await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
			{
				model.Title = Title;
				model.Message = Resources.DisablingHealthMonitoring;
				model.AddErrorMessage<Exception>(Resources.DisablingHealthMonitoringFailed);

				await DisableHealthMonitoringAsync(ct);
			}, UserInteractionTelemetryResources.DisablingSystemHealthMonitoring);

			Update();

			changingHealthMonitoringState = false;
		}

		private MessageBoxResult ShowDisableHealthMonitoringConfirmationDialog() => viewService.ShowMessageBoxWithTelemetry(this, Resources.HealthMonitoring_ConfirmDisable, Title, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, UserInteractionTelemetryResources.DisableHealthMonitoring);

		private async Task EnableHealthMonitoringAsync(CancellationToken ct)
		{
			Log.Debug("Enabling health monitoring");

			// Cleared so activation counts as incomplete until a system-added message brings a new
			// address.
			this.vmsUri = null;
			Uri? registrationUri;

			try
			{
				// A local receives the result, so the field keeps its previous value if the call
				// throws.
				registrationUri = await telvonexConnectFacade.AddDeploymentAgentAsync(serverId, ct);
				// Both flags are set as soon as the agent is added; registration is still pending
				// until a VMS address arrives through OnTelvonexConnectSystemAdded.
				NeedToCompleteActivation = true;
				IsHealthMonitoringEnabled = true;
			}
			catch (DeploymentAgentDtoException e)
			{
				// Failures are rethrown so the progress dialog can show its registered error
				// message; IsHealthMonitoringEnabled is left as it was.
				Log.Warn("Failed to install health monitoring {0}", e);
				NeedToCompleteActivation = false;
				throw;
			}
			catch (OperationCanceledException)
			{
				Log.Debug("Health monitoring enabling canceled");
				NeedToCompleteActivation = false;
				throw;
			}

			// A null address is only logged: both flags stay set and no dialog is shown.
			if (registrationUri == null)
			{
				Log.Warn("Failed to retrieve registration token after enabling health monitoring");
				return;
			}

			this.registrationUri = registrationUri;
			// The dialog model comes from the injected factory, built from the registration
			// address.
			var dialogModel = healthMonitoringDialogProvider.Invoke(this.registrationUri);
			viewService.ShowDialog<HealthMonitoringEnabledDialog>(this, dialogModel);
		}

		private async Task DisableHealthMonitoringAsync(CancellationToken ct)
		{
			Log.Debug("Disabling health monitoring");
			try
			{
				// Raised before the remove call so that an TelvonexConnectSystemRemoved event arriving
				// while the call runs clears it; if it is still set once the call returns, no
				// removal message came and the user is warned.
				this.waitingForOffboardMessage = true;
				await telvonexConnectFacade.RemoveDeploymentAgentAsync(serverId, ct);
				// On success the local state is cleared; the caller's refresh then reloads it from
				// the server.
				NeedToCompleteActivation = false;
				IsHealthMonitoringEnabled = false;
				vmsUri = null;
				registrationUri = null;

				if (this.waitingForOffboardMessage)
				{
					viewService.ShowMessageBoxWithTelemetry(
						this,
						Resources.HealthMonitoring_SystemRemoveNoResponse,
						Title,
						MessageBoxButton.OK,
						MessageBoxImage.Exclamation,
						UserInteractionTelemetryResources.FailedToDisableHealthMonitoring);
				}
			}
			catch (DeploymentAgentDtoException)
			{
				Log.Warn("Failed to disable health monitoring");
				// Activation stays pending only if no VMS address is known: a null vmsUri gives
				// true, a set one gives false.
				NeedToCompleteActivation = vmsUri == null;
				throw;
			}
			catch (OperationCanceledException)
			{
				Log.Debug("Health monitoring disabling canceled");
				NeedToCompleteActivation = vmsUri == null;
				throw;
			}
		}

		private void Update()
		{
			// Any earlier refresh is cancelled first, so at most one token source is live at a
			// time.
			if (updateCts is not null)
			{
				updateCts.Cancel();
				updateCts.Dispose();
				updateCts = null;
			}

			if (this.serverId == ServerId.Empty)
			{
				return;
			}

			updateCts = new CancellationTokenSource();
			// The fetch is not awaited here; the id is passed now, so a later ChangeServer does
			// not change which server this fetch asks about.
			UpdateAsync(this.serverId, updateCts.Token).FailOnFaulted();
		}

		private async Task UpdateAsync(ServerId id, CancellationToken ct)
		{
			Log.Debug("Health monitoring status updating");
			// Controls are re-enabled at the start; only a failed fetch disables them again.
			IsEnabled = true;

			try
			{
				IsLoading = true;
				var state = await telvonexConnectFacade.GetStateAsync(id, ct);
				// Both addresses are stored before the switch, whatever state comes back.
				this.registrationUri = state.RegistrationUri;
				vmsUri = state.VmsUri;

				switch (state.DeploymentAgentState)
				{
					case DeploymentAgentStateDto.Enabled:
						{
							Log.Debug("Health monitoring enabled");
							IsHealthMonitoringEnabled = true;
							IsChecked = true;
							IsHealthMonitoringExternallyInstalled = false;
							// Enabled with no VMS address means registration has not finished, so
							// the complete-activation path is offered.
							NeedToCompleteActivation = vmsUri == null;
							break;
						}

					case DeploymentAgentStateDto.Disabled:
						{
							Log.Debug("Health monitoring disabled");
							IsHealthMonitoringEnabled = false;
							NeedToCompleteActivation = false;
							IsHealthMonitoringExternallyInstalled = false;
							break;
						}

					// Only the external flag is set; the enabled, checked and activation flags
					// keep their previous values.
					case DeploymentAgentStateDto.ExternallyInstalled:
						{
							Log.Debug("Health monitoring externally installed");
							IsHealthMonitoringExternallyInstalled = true;
							break;
						}

					default:
						{
							throw Asserter.FailException("Unknown DeploymentAgentState {0}", state.DeploymentAgentState);
						}
				}
			}
			catch (OperationCanceledException) when (ct.IsCancellationRequested)
			{
				// Only a cancellation of this refresh's own token is logged quietly; other
				// exceptions go to the next clause if they pass its filter.
				Log.Debug("Health monitoring status update canceled");
			}
			catch (Exception ex) when (ex.IsNotFatal())
			{
				Log.Warn(ex);
				IsEnabled = false;

				// The message box is dispatched to the UI thread and owned by the main window,
				// because this code may run after an await.
				dispatcherService.DispatchOnUIThread(() =>
				{
					viewService.ShowMessageBoxWithTelemetry(
						System.Windows.Application.Current.MainWindow,
						Resources.FailedToRetrieveConfigurations,
						Title,
						MessageBoxButton.OK,
						MessageBoxImage.Exclamation,
						UserInteractionTelemetryResources.FailedToRetrieveConfiguration);
				});
			}
			finally
			{
				// Loading is cleared after success, cancellation and handled failure alike.
				IsLoading = false;
			}
		}

		private void OnTelvonexConnectSystemAdded(TelvonexConnectSystemAddedEventArgs status)
		{
			// A null address in the message keeps activation pending.
			this.vmsUri = status.VmsUri;
			NeedToCompleteActivation = vmsUri == null;
		}

		private void OnTelvonexConnectSystemRemoved(TelvonexConnectSystemRemovedEventArgs eventArgs)
		{
			// Clearing this tells a running disable that the removal message arrived, so it skips
			// its no-response warning.
			this.waitingForOffboardMessage = false;
			// The text comes from the removal result, and the icon is informational only when the
			// system was actually removed.
			viewService.ShowMessageBoxWithTelemetry(
				this,
				removedResultMessageCreator.Create(eventArgs.SystemRemovedResult),
				Title,
				MessageBoxButton.OK,
				eventArgs.SystemRemovedResult.SystemRemoved ? MessageBoxImage.Information : MessageBoxImage.Exclamation,
				UserInteractionTelemetryResources.TelvonexConnectSystemRemoved);
		}

		private void GotoTelvonexConnect()
		{
			// Link to telvonex connect on registered url if registered, go to connect start else
			var url = vmsUri ?? new Uri(TelvonexConnectAddress);
			browserStarter.TryStartBrowser(url);
		}

		private void OpenAdditionalTermsOfUse() => browserStarter.TryStartBrowser(AdditionalTermsOfUserUrl);

		private void OpenGeneralTermsOfUse() => browserStarter.TryStartBrowser(GeneralTermsOfUse);

		private void CompleteActivation()
		{
			// Without a registration address there is nothing to open, so the click is only
			// logged.
			if (this.registrationUri == null)
			{
				Log.Warn("registrationUri is not set");
				return;
			}

			browserStarter.TryStartBrowser(this.registrationUri);
		}

		private void OnServerSelectionChanged(object? sender, ServerSelectionChangedEventArgs e)
		{
			ChangeServer(e.SelectedServerId);
		}

		private void OnSelectedServerConnectionStatusChanged(object sender, ServerConnectionStateChangedEventArgs e)
		{
			// A reconnect triggers a full refresh, which also re-enables the controls; any other
			// state disables them without fetching.
			if (e.NewConnectionState == ServerConnectionState.Connected)
			{
				Update();
				return;
			}

			IsEnabled = false;
		}
	}
}
