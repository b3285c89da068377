/*
 * Backs the configuration page that shows whether a newer version is available for the selected
 * server and lets the user choose how often checks run. Loading subscribes to server-selection,
 * connection and update-check events, reloads the stored interval and last check time through the
 * settings facade, then runs a check if one is needed; unloading unsubscribes and cancels the
 * load. Changing server resets the shown state and reloads. Choosing an interval saves it after a
 * one-second delay, and a new choice within that delay replaces the pending save. The check
 * command runs a check through the update service while a progress display is shown.
 */
using Client.Configuration.ConnectedServices.HealthMonitoring;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using CA.Core;
using CA.Core.ApplicationSettings;
using CA.Core.FeatureToggling;
using CA.Core.Properties;
using CA.Core.Telemetering;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.UI.Controls.Web;
using Client.Common.Web;
using Client.Configuration.Server.Update;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.Services.SoftwareUpgradeCheck;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;

namespace Client.Configuration.ConnectedServices.PribeVoUpdate
{
	internal class PribeVoUpdateCheckContainerViewModel : ConnectedServicesConfigurationItemBase
	{
		private readonly IViewService viewService;
		private readonly IPribeVoUpdateCheckSettingsFacade pribeVoUpdateCheckSettingsFacade;
		private readonly ISystemUpdateCheckService systemUpdateCheckService;
		private readonly IProgressService progressService;
		private readonly IWebBrowserViewModel webBrowserViewModel;
		private readonly IDispatcherService dispatcherService;
		private readonly IServerInformationService serverInformationService;
		private readonly IBrowserStarter browserStarter;
		private readonly ITelemetryConfigurationService telemetryConfigurationService;

		/// <summary>
		/// Server whose settings are shown; ServerId.Empty means none, and Update then does
		/// nothing. It survives unload, so a reload of the same server can be recognised.
		/// </summary>
		private ServerId serverId = ServerId.Empty;
		/// <summary>
		/// Cancels the settings load in progress; each Update replaces it and OnUnloaded cancels
		/// it.
		/// </summary>
		private CancellationTokenSource updateCts;
		/// <summary>
		/// Cancels a pending delayed save; each Apply cancels the previous one before starting its
		/// own.
		/// </summary>
		private CancellationTokenSource applyCts;

		public PribeVoUpdateCheckContainerViewModel(IConfigServerSelectionControlViewModel serverSelectionControlViewModel,
			IViewService viewService,
			IProductInformation productInformation,
			IPribeVoUpdateCheckSettingsFacade pribeVoUpdateCheckSettingsFacade,
			ISystemUpdateCheckService systemUpdateCheckService,
			IProgressService progressService,
			IWebBrowserViewModel webBrowserViewModel,
			IDispatcherService dispatcherService,
			IServerInformationService serverInformationService,
			IBrowserStarter browserStarter,
			ITelemetryConfigurationService telemetryConfigurationService)
			: base(viewService)
		{
			ServerSelectionViewModel = serverSelectionControlViewModel;
			// The server selector is given this page's HasAccess as its permission check.
			ServerSelectionViewModel.HasPermission = HasAccess;
			this.viewService = viewService;
			this.pribeVoUpdateCheckSettingsFacade = pribeVoUpdateCheckSettingsFacade;
			this.systemUpdateCheckService = systemUpdateCheckService;
			this.progressService = progressService;
			this.webBrowserViewModel = webBrowserViewModel;
			this.dispatcherService = dispatcherService;
			this.serverInformationService = serverInformationService;
			this.browserStarter = browserStarter;
			this.telemetryConfigurationService = telemetryConfigurationService;
			CheckForNewSoftwareVersionCommand = new RelayCommandAsync(() => CheckForUpdatesAsync());

			// Only two intervals are offered; a stored interval matching neither leaves
			// SelectedUpdatesInterval null after UpdateAsync.
			UpdateIntervals = new List<CheckForUpdatesIntervalViewModel>
			{
				new CheckForUpdatesIntervalViewModel(Properties.Resources.SoftwareUpgradeChecker_Never, CheckForPribeVoUpdateIntervalDto.Disabled),
				new CheckForUpdatesIntervalViewModel(Properties.Resources.SoftwareUpgradeChecker_EveryStartUp, CheckForPribeVoUpdateIntervalDto.EveryStartup)
			};

			AutomaticMainInstruction = Properties.Resources.SoftwareUpgradeCheckerSettingsDialogViewModel_AutomaticMainInstruction.FormatUI(productInformation.ProductUIName);
			IsEnabled = true;
		}

		public override string HelpTopic => "pribevo-update";

		public override string AutomationId => "software_upgrade_config_item";

		public override string TelemetryName => UserInteractionTelemetryResources.PribeVoUpdate;

		public override string Title => DevelopmentFeatures.ACSPUI ? Properties.Resources.SoftwareUpgradeChecker_PageTitle_Pro : Properties.Resources.SoftwareUpgradeChecker_PageTitle;

		public override string ToolTip => Properties.Resources.SoftwareUpgradeCheck_ToolTip;

		public override ConfigureItemId NavigationId => ConfigureItemId.CameraStationUpdate;

		public IConfigServerSelectionControlViewModel ServerSelectionViewModel
		{
			get => Get<IConfigServerSelectionControlViewModel>();
			private set => Set(value);
		}

		public string AutomaticMainInstruction { get; }

		public bool HasCheckedForUpdates
		{
			get => Get<bool>();
			private set
			{
				// Raising notifications for all properties refreshes IsUpToDate and
				// UpdateNotificationText, which are computed from this value.
				Set(value);
				NotifyAllPropertiesChanged();
			}
		}

		public bool IsLoading
		{
			get => Get<bool>();
			set => Set(value);
		}

		public bool IsEnabled
		{
			get => Get<bool>();
			set => Set(value);
		}

		public ICommand CheckForNewSoftwareVersionCommand { get; }

		public ICommand OpenSystemUpdateInfoDialogViewModel
		{
			get => Get<ICommand>();
			private set => Set(value);
		}

		public IEnumerable<CheckForUpdatesIntervalViewModel> UpdateIntervals
		{
			get => Get<IEnumerable<CheckForUpdatesIntervalViewModel>>();
			private set => Set(value);
		}

		public DateTime? LatestCheckForUpdateTime
		{
			get => Get<DateTime?>();
			set => Set(value);
		}

		/// <summary>
		/// Every assignment through this setter, including one from the view's binding, schedules a
		/// save through Apply; UpdateAsync writes the backing value directly so a loaded value is
		/// not saved back.
		/// </summary>
		public CheckForUpdatesIntervalViewModel SelectedUpdatesInterval
		{
			get => Get<CheckForUpdatesIntervalViewModel>();
			set
			{
				Set(value);
				Apply();
			}
		}

		public string LatestUpdate
		{
			get => Get<string>();
			private set => Set(value);
		}

		public bool SystemUpdateAvailable
		{
			get => Get<bool>();
			private set
			{
				Set(value);
				NotifyAllPropertiesChanged();
			}
		}
		public bool IsUpToDate => HasCheckedForUpdates && !SystemUpdateAvailable;

		public string UpdateNotificationText
		{
			get
			{
				// Three texts: update found, checked with none found, or not yet checked, each
				// with a Pro variant when ACSPUI is on.
				if (HasCheckedForUpdates && SystemUpdateAvailable)
					return DevelopmentFeatures.ACSPUI ? Properties.Resources.PribeVo_Update_Pro : Properties.Resources.PribeVo_Update;

				if (HasCheckedForUpdates && !SystemUpdateAvailable)
					return DevelopmentFeatures.ACSPUI ? Properties.Resources.No_PribeVo_Pro_Update_Text : Properties.Resources.No_PribeVo_Update_Text;

				return DevelopmentFeatures.ACSPUI ? Properties.Resources.PribeVoManualUpdateCheck_Pro : Properties.Resources.PribeVoManualUpdateCheck;
			}
		}

		public override async Task OnLoadedAsync()
		{
			await base.OnLoadedAsync().ConfigureAwait(true);

			ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;
			ServerSelectionViewModel.SelectedServerConnectionStateChanged += OnSelectedServerConnectionStatusChanged;
			systemUpdateCheckService.SystemUpdateAvailable += SystemUpdateAvailableHandler;
			systemUpdateCheckService.UpgradeCheckPerformed += HandleUpdateCheckPerformed;

			var selectedServerId = ServerSelectionViewModel.SelectedServerId;
			// With no server selected, nothing is reloaded and the previously shown values stay.
			if (selectedServerId != ServerId.Empty)
			{
				IsEnabled = serverInformationService.IsConnected(selectedServerId);
				// The same server as before the unload is reloaded here, because the unload
				// cancelled its load and ChangeServer skips a server that is already set.
				if (selectedServerId == serverId)
					Update();
				else
					ChangeServer(selectedServerId);
			}

			// Runs after the subscriptions above so that events raised during the check reach this
			// page; the selected server is passed even when it is empty.
			await progressService.ShowProgressWithTelemetryAsync(this, async (progress, ct) =>
			{
				progress.Title = Title;
				progress.Message = Properties.Resources.SoftwareUpgradeCheckerSettings_Retrieving_Message;
				progress.AddErrorMessage<Exception>(Properties.Resources.SoftwareUpgradeCheckerSettings_Retrieving_Failed);

				await systemUpdateCheckService.CheckForUpdatesIfNeededAsync(ServerSelectionViewModel.SelectedServerId, ct).ConfigureAwait(true);
			}, UserInteractionTelemetryResources.RetrievingInformationAboutVersion).ConfigureAwait(true);
		}

		public override void OnUnloaded()
		{
			base.OnUnloaded();

			systemUpdateCheckService.SystemUpdateAvailable -= SystemUpdateAvailableHandler;
			ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;
			systemUpdateCheckService.UpgradeCheckPerformed -= HandleUpdateCheckPerformed;
			ServerSelectionViewModel.SelectedServerConnectionStateChanged -= OnSelectedServerConnectionStatusChanged;

			// Cancelling keeps UpdateAsync from applying a late result to an unloaded page;
			// clearing the field lets the next Update start fresh.
			if (updateCts != null)
			{
				updateCts.Cancel();
				updateCts.Dispose();
				updateCts = null;
			}

			// This source is disposed without being cancelled, so a save already waiting in
			// ApplyAsync is not stopped by unloading.
			if (applyCts != null)
			{
				applyCts.Dispose();
				applyCts = null;
			}
		}

		public override object[] GetFilterableObjects() => new List<object> {Title, ToolTip, Group}.ToArray();

		/// <summary>
		/// Requires permission to manage the system, and is denied whenever the UpdateServiceAgent
		/// feature is on.
		/// </summary>
		public override bool HasAccess(TotalUserPermissionsDto permissions) => permissions.CanManageSystem && !DevelopmentFeatures.UpdateServiceAgent;

		private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e) => ChangeServer(e.SelectedServerId);

		private void OnSelectedServerConnectionStatusChanged(object sender, ServerConnectionStateChangedEventArgs e)
		{
			// A restored connection reloads the server held in serverId, not the one in the event,
			// and UpdateAsync re-enables the page; any other state disables it.
			if (e.NewConnectionState == ServerConnectionState.Established)
			{
				Update();
				return;
			}

			IsEnabled = false;
		}

		private void ChangeServer(ServerId id)
		{
			// The same id means nothing changed, so the shown state and any check result are kept.
			if (id == serverId)
			{
				return;
			}

			serverId = id;
			HasCheckedForUpdates = false;
			SystemUpdateAvailable = false;
			// Clearing the command lets SystemUpdateAvailableHandler build a new one from the next
			// event for the new server.
			OpenSystemUpdateInfoDialogViewModel = null;
			Update();
		}

		private void HandleUpdateCheckPerformed(object sender, SystemUpdateCheckPerformedEventArgs e)
		{
			// Any completed check marks the page as checked and shows the time carried by the
			// event.
			HasCheckedForUpdates = true;
			SetLatestUpdateTime(e.CheckTime);
		}

		private void ShowWarningMessage(string message)
		{
			viewService.ShowMessageBoxWithTelemetry(this, message, Title, MessageBoxButton.OK, MessageBoxImage.Exclamation, UserInteractionTelemetryResources.FailedToCheckSoftwareUpdateSetting);
		}

		private void Apply()
		{
			// Debounce: choosing Never and then EveryStartup within half a second cancels the
			// first delay, so only EveryStartup is saved.
			applyCts?.Cancel();
			applyCts?.Dispose();

			applyCts = new CancellationTokenSource();
			// The server id and interval are captured now, so a server change during the delay
			// still saves to the server that was shown when the choice was made.
			ApplyAsync(serverId, SelectedUpdatesInterval.Interval, applyCts.Token).FailOnFaulted();
		}

		private async Task ApplyAsync(ServerId id, CheckForPribeVoUpdateIntervalDto dto, CancellationToken ct)
		{
			try
			{
				// The one-second wait is where a newer Apply cancels this one; that cancellation
				// ends quietly in the catch below.
				await Task.Delay(1000, ct).ConfigureAwait(true);
				// Catches a cancel that arrives after the delay has finished but before the save
				// starts.
				ct.ThrowIfCancellationRequested();
				await pribeVoUpdateCheckSettingsFacade.SetSoftwareUpgradeSettingsAsync(id, dto, ct).ConfigureAwait(true);
			}
			catch (OperationCanceledException)
			{
				// ignored
			}
			catch (Exception e) when (e.IsNotFatal())
			{
				ShowWarningMessage(Properties.Resources.SoftwareUpgradeCheckerSettings_SettingFailed);
				Log.Warn(e);
			}
		}

		private void Update()
		{
			// A newer load cancels the older one, so only the latest server's result is applied.
			if (updateCts != null)
			{
				updateCts.Cancel();
				updateCts.Dispose();
				updateCts = null;
			}

			if (serverId == ServerId.Empty)
			{
				return;
			}

			updateCts = new CancellationTokenSource();
			UpdateAsync(serverId, updateCts.Token).FailOnFaulted();
		}

		private async Task UpdateAsync(ServerId id, CancellationToken ct)
		{
			// Re-enabled before loading; the catch below disables the page again if the load
			// fails.
			IsEnabled = true;
			try
			{
				try
				{
					IsLoading = true;
					var result = await pribeVoUpdateCheckSettingsFacade.GetSoftwareUpgradeSettingsAsync(id, ct).ConfigureAwait(true);
					// FirstOrDefault yields null when the stored interval matches neither entry.
					var viewModel = UpdateIntervals.FirstOrDefault(viewModel => viewModel.Interval == result.CheckForPribeVoUpdateInterval);
					// Set by name rather than through the property so loading does not call Apply
					// and save the value back.
					Set(viewModel, nameof(SelectedUpdatesInterval));
					IsLoading = false;
					SetLatestUpdateTime(result.LatestUpdate);
				}
				catch (OperationCanceledException)
				{
					// Ignored
				}
				catch (Exception e) when (e.IsNotFatal())
				{
					Log.Warn(e);
					IsEnabled = false;
					// The message box is shown through the dispatcher on the UI thread, owned by
					// the application's main window rather than by this page.
					dispatcherService.DispatchOnUIThread(() =>
						viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Properties.Resources.FailedToRetrieveConfigurations, Title, MessageBoxButton.OK, MessageBoxImage.Exclamation, UserInteractionTelemetryResources.FailedToRetrieveConfiguration));
				}
			}
			finally
			{
				// Also resets the flag when the load is cancelled or fails.
				IsLoading = false;
			}
		}

		private Task CheckForUpdatesAsync()
		{
			return progressService.ShowProgressWithTelemetryAsync(this, async (progress, cancel) =>
			{
				progress.Title = Title;
				progress.Message = Properties.Resources.SoftwareUpgradeCheckerSettings_Retrieving_Message;
				progress.AddErrorMessage<Exception>(Properties.Resources.SoftwareUpgradeCheckerSettings_Retrieving_Failed);

				var result = await systemUpdateCheckService.CheckForUpdatesAsync(serverId, cancel).ConfigureAwait(true);

				// A failed check only hides the progress and shows a message; the stored last
				// check time is still read below.
				if (!result)
				{
					progress.Hide();

					viewService.ShowMessageBoxWithTelemetry(
						this,
						Properties.Resources.SoftwareUpgradeCheckerSettings_Retrieving_Failed,
						Title,
						MessageBoxButton.OK,
						MessageBoxImage.Asterisk,
						UserInteractionTelemetryResources.FailedCheckingForUpdate);
				}

				// This read uses CancellationToken.None, so cancelling the progress does not stop
				// it.
				var response = await pribeVoUpdateCheckSettingsFacade.GetSoftwareUpgradeSettingsAsync(serverId, CancellationToken.None).ConfigureAwait(true);

				// HasCheckedForUpdates is set only when the server reports a last check time.
				if (response.LatestUpdate != null)
				{
					SetLatestUpdateTime(response.LatestUpdate);
					HasCheckedForUpdates = true;
				}
			}, UserInteractionTelemetryResources.CheckingForUpdate);
		}

		private void SetLatestUpdateTime(DateTime? latestUpdate)
		{
			LatestCheckForUpdateTime = latestUpdate;
			// The time is converted with ToLocalTime before formatting; null shows the
			// not-performed text.
			LatestUpdate = latestUpdate != null ? Properties.Resources.SoftwareUpgradeCheckerSettingsDialogViewModel_SetLatestUpdateTime.FormatUI(latestUpdate.Value.ToLocalTime()) : Properties.Resources.SoftwareUpgradeCheckerSettingsDialogViewModel_SetLatestUpdateTime_NotPerformed;
		}

		private void SystemUpdateAvailableHandler(object sender, NewPribeVoVersionEventArgs e)
		{
			SystemUpdateAvailable = true;
			// The dialog command is created only for the first event for a server; later events
			// reuse the version and links of that first event.
			OpenSystemUpdateInfoDialogViewModel ??= new RelayCommand(() => OpenSystemUpdateInfoDialog(e));
		}

		private void OpenSystemUpdateInfoDialog(NewPribeVoVersionEventArgs e)
		{
			// A new dialog view model is built on each open, reusing the page's injected web
			// browser view model.
			var viewModel = new SystemUpdateInfoDialogViewModel(e.InstallerDownloadUri, e.ReleaseNotesUri, e.AvailableUpdateVersion, webBrowserViewModel, browserStarter);
			viewService.ShowDialog<SystemUpdateInfoDialog>(this, viewModel);
			// Recorded after ShowDialog returns.
			NewVersionLinkClickedTelemetry();
		}

		private void NewVersionLinkClickedTelemetry()
		{
			// The click event is sent only when the user allows sharing anonymous data.
			if (!telemetryConfigurationService.CanShareAnonymousData)
			{
				return;
			}

			Telemetry.Event(TelemetryCategory.General, "NewAcsVersionConfigurationPageLinkClicked");
		}
	}
}
