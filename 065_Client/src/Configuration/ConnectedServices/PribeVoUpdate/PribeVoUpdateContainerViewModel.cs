/*
 * Configuration page view model that shows a selected server's update-agent version status and
 * edits its weekly update schedule. On load it subscribes to server-selection, connection-state
 * and server-count events, which are removed again on unload, then reads the schedule and version
 * through the update-agent facade. Schedule property setters push edits back through a delayed
 * save that cancels any earlier pending save. The IsScheduleLoading flag suppresses those saves
 * while values are being filled in from the server. Switching server or reconnecting reloads both
 * schedule and status in the background.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.Telemetry;
using Telvonex.ClientCommunication.Servers;
using CA.Core.ApplicationSettings;
using CA.Core.FeatureToggling;
using CA.Core.Properties;
using CA.Core.Telemetering;
using CA.Core.Telemetering.Models;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.UI.ValidationRules;
using Client.Configuration.ConnectedServices.PribeVoUpdate.Private;
using Client.Configuration.ConnectedServices.PribeVoUpdate.Private.Converters;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.Services.SoftwareUpgradeCheck;
using WindowsClientApi.Services.UpdateServiceAgent;

namespace Client.Configuration.ConnectedServices.PribeVoUpdate
{
	internal class PribeVoUpdateContainerViewModel : ConnectedServicesConfigurationItemBase
	{
		private readonly IViewService viewService;
		private readonly IUpdateServiceAgentFacade updateServiceAgentFacade;
		private readonly IServerInformationService serverInformationService;

		/// <summary>
		/// Starts as Empty, so the first real selection passed to ChangeServer differs from it and
		/// triggers a load; repeated ids are ignored there.
		/// </summary>
		private ServerId serverId = ServerId.Empty;

		/// <summary>
		/// Raw version strings sent in telemetry; CheckUpdateVersionAsync overwrites both after
		/// each successful check.
		/// </summary>
		private string latestVersion;
		private string currentVersion;
		/// <summary>
		/// Source for the single pending delayed save; ApplySchedule replaces it on every edit, so
		/// only the newest edit can outlive the delay.
		/// </summary>
		private CancellationTokenSource applyCts;

		public PribeVoUpdateContainerViewModel(IConfigServerSelectionControlViewModel serverSelectionControlViewModel, IViewService viewService,
			IProductInformation productInformation, IUpdateServiceAgentFacade updateServiceAgentFacade, IServerInformationService serverInformationService)
			: base(viewService)
		{
			ServerSelectionViewModel = serverSelectionControlViewModel;
			ServerSelectionViewModel.HasPermission = HasAccess;
			this.viewService = viewService;
			this.updateServiceAgentFacade = updateServiceAgentFacade;
			this.serverInformationService = serverInformationService;
			// Days ordered from the current culture's first weekday; ScheduledDayIndex is a
			// position in this sequence, not a DayOfWeek value.
			OrderedDayOfWeeks = OrderByFirstDayOfWeek.OrderWeekFromFirstDayOfWeek(CultureInfo.CurrentCulture);
			UpdateSoftwareVersionCommand = new RelayCommandAsync(UpdateNowAsync);

			// Starts as this client's own product version until a server check reports the
			// server's version.
			currentVersion = productInformation.ProductVersion;
			CurrentVersionText = Resources.UpdateServiceAgentContainerView_CurrentVersion.FormatUI(currentVersion);
			IsEnabled = true;

			RegisterValidators();
		}

		public override string HelpTopic => "t10129864";

		public override string AutomationId => "software_upgrade_config_item";

		public override string TelemetryName => UserInteractionTelemetryResources.PribeVoUpdate;

		public override string Title => Resources.SoftwareUpgradeChecker_Title;

		public override string ToolTip => Resources.SoftwareUpgradeCheck_ToolTip;

		public override ConfigureItemId NavigationId => ConfigureItemId.CameraStationUpdate;

		public override ProductionStatus ProductionStatus => ProductionStatus.Released;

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

		public bool IsStatusLoading
		{
			get => Get<bool>();
			set => Set(value);
		}

		public bool IsScheduleLoading
		{
			get => Get<bool>();
			set => Set(value);
		}

		public ICommand UpdateSoftwareVersionCommand { get; }

		/// <summary>
		/// Raises change for every property because IsUpdateNowButtonVisible and
		/// ShouldShowWarningText are computed from this text.
		/// </summary>
		public string LatestVersionText
		{
			get => Get<string>();
			private set
			{
				Set(value);
				NotifyAllPropertiesChanged();
			}
		}

		public string CurrentVersionText
		{
			get => Get<string>();
			private set => Set(value);
		}

		public string UpdateStatusHeaderText
		{
			get => Get<string>();
			private set => Set(value);
		}

		public string UpdateNowButtonText
		{
			get => Get<string>();
			private set => Set(value);
		}

		/// <summary>
		/// True only while LatestVersionText is non-empty, which CheckUpdateVersionAsync allows
		/// only when the server reports a newer version.
		/// </summary>
		public bool IsUpdateNowButtonVisible => NewerVersionExists();

		public UpdateStatusIcon UpdateStatusHeaderIcon
		{
			get => Get<UpdateStatusIcon>();
			private set => Set(value);
		}

		public bool IsUpgradeRequestStarted
		{
			get => Get<bool>();
			private set
			{
				Set(value);
				NotifyAllPropertiesChanged();
			}
		}

		/// <summary>
		/// The three schedule setters save through ApplySchedule, except while IsScheduleLoading is
		/// true, so values loaded from the server are not written straight back.
		/// </summary>
		public bool IsScheduleEnabled
		{
			get => Get<bool>();
			set
			{
				Set(value);
				if (!IsScheduleLoading)
				{
					ApplySchedule();
				}
			}
		}

		/// <summary>
		/// Checked by DateTimeValidation; text that fails to parse is still stored, but
		/// ApplySchedule returns without saving it.
		/// </summary>
		public string ScheduleTimeText
		{
			get => Get<string>();
			set
			{
				Set(value);
				if (!IsScheduleLoading)
				{
					ApplySchedule();
				}
				NotifyAllPropertiesChanged();
			}
		}

		/// <summary>
		/// Position in OrderedDayOfWeeks; with a Monday-first culture, 0 is Monday and 6 is Sunday.
		/// </summary>
		public int ScheduledDayIndex
		{
			get => Get<int>();
			set
			{
				Set(value);
				if (!IsScheduleLoading)
				{
					ApplySchedule();
				}
			}
		}

		/// <summary>
		/// The warning appears only when there are at least two servers and a newer version is
		/// reported; OnServerCountChange refreshes it when servers come and go.
		/// </summary>
		public bool ShouldShowWarningText => serverInformationService.HasMoreThanOneServer && NewerVersionExists();

		public IOrderedEnumerable<DayOfWeek> OrderedDayOfWeeks { get; private set; }

		public override async Task OnLoadedAsync()
		{
			await base.OnLoadedAsync();
			// Both loading flags are raised before anything is fetched, so setters run during
			// population do not trigger saves.
			IsStatusLoading = true;
			IsScheduleLoading = true;
			ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;
			ServerSelectionViewModel.SelectedServerConnectionStateChanged += OnSelectedServerConnectionStatusChanged;
			serverInformationService.ServerAdded += OnServerCountChange;
			serverInformationService.ServerRemoved += OnServerCountChange;

			// With no server selected, serverId keeps its current value, and the fetches below use
			// it.
			var selectedServerId = ServerSelectionViewModel.SelectedServerId;
			if (selectedServerId != ServerId.Empty)
			{
				IsEnabled = serverInformationService.IsConnected(selectedServerId);
				ChangeServer(selectedServerId);
			}

			// While an update request is in progress, the fetch below is skipped and only the
			// loading flags are cleared.
			if (IsUpgradeRequestStarted)
			{
				IsStatusLoading = false;
				IsScheduleLoading = false;
				return;
			}

			await PopulateScheduleAsync();

			// The schedule is loaded before the version check, and telemetry is sent last so that
			// it carries the versions and schedule state just read.
			await CheckUpdateVersionAsync();

			Telemetry.SendRecord(GetPageTelemetryRecord("UpdateServiceAgent", currentVersion, latestVersion, IsScheduleEnabled));
		}

		public override void OnUnloaded()
		{
			base.OnUnloaded();
			ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;
			ServerSelectionViewModel.SelectedServerConnectionStateChanged -= OnSelectedServerConnectionStatusChanged;
			serverInformationService.ServerAdded -= OnServerCountChange;
			serverInformationService.ServerRemoved -= OnServerCountChange;
		}

		public override object[] GetFilterableObjects()
		{
			// Search filtering matches on the title, tooltip and group only.
			return new List<object> { Title, ToolTip, Group }.ToArray();
		}

		public override bool HasAccess(TotalUserPermissionsDto permissions)
		{
			// Both the manage-system permission and the development feature flag are required.
			return permissions.CanManageSystem && DevelopmentFeatures.UpdateServiceAgent;
		}

		private void RegisterValidators()
		{
			RegisterValidators(() => ScheduleTimeText, new DateTimeValidation(Resources.ValidationRuleMessage_EnterValidTimeFormat, true));
		}

		/// <summary>
		/// A CommunicationException is only logged and leaves the schedule fields unchanged;
		/// IsScheduleLoading is cleared only when settings actually arrive, so saves stay
		/// suppressed after a failed read.
		/// </summary>
		private async Task PopulateScheduleAsync()
		{
			UpdateServiceAgentSettingsDto updateServiceAgentSettings = null;
			try
			{
				updateServiceAgentSettings = await updateServiceAgentFacade.GetScheduleAsync(serverId);
			}
			catch (CommunicationException e)
			{
				Log.Warn(e.Message);
			}

			if (updateServiceAgentSettings != null)
			{
				IsScheduleEnabled = updateServiceAgentSettings.IsScheduleEnabled;
				// The server's day number becomes a culture-ordered index; with a Monday-first
				// culture, Sunday (0) becomes (0 - 1 + 7) % 7 = 6.
				var scheduleDay = (DayOfWeek)updateServiceAgentSettings.ScheduledDayOfWeek;
				ScheduledDayIndex = OrderByFirstDayOfWeek.RetrieveOrderedIndexOfSingleDayOfWeek(CultureInfo.CurrentCulture, scheduleDay);
				// The time-of-day ticks become a DateTime so that they can be formatted with the
				// culture's short time pattern.
				var time = new DateTime(updateServiceAgentSettings.ScheduledTime.Ticks);
				ScheduleTimeText = time.ToShortTimeString();
				IsScheduleLoading = false;
			}
		}

		/// <summary>
		/// Any earlier pending save is cancelled even when the new text is unparseable, so a
		/// half-typed time leaves nothing queued.
		/// </summary>
		private void ApplySchedule()
		{
			applyCts?.Cancel();
			applyCts?.Dispose();
			applyCts = new CancellationTokenSource();
			if (!DateTime.TryParse(ScheduleTimeText, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime updateSettingsTime))
			{
				return;
			}
			// The index maps back to a day value: with Monday first, index 6 gives Sunday, which
			// is sent as 0.
			var scheduledDayIndex = (int)OrderedDayOfWeeks.ElementAt(ScheduledDayIndex);
			var dto = new UpdateServiceAgentSettingsDto(IsScheduleEnabled, updateSettingsTime.TimeOfDay, scheduledDayIndex);
			ApplyScheduleAsync(dto, applyCts.Token).FailOnFaulted();
		}

		/// <summary>
		/// Cancellation from a newer edit is swallowed silently; any other non-fatal failure shows
		/// a warning box and is logged.
		/// </summary>
		private async Task ApplyScheduleAsync(UpdateServiceAgentSettingsDto dto, CancellationToken ct)
		{
			try
			{
				// Captured before the delay so that switching servers during the wait does not
				// send this edit to the newly selected server.
				var targetServerId = serverId;
				// Throttling to avoid saving intermediate modifications when someone edits the text.
				await Task.Delay(1000, ct);
				// Catches a cancellation that arrives just as the delay completes, before the save
				// is sent.
				ct.ThrowIfCancellationRequested();
				await updateServiceAgentFacade.ModifyScheduleAsync(targetServerId, dto, ct);
			}
			catch (OperationCanceledException)
			{
				// This is OK. Just skip this modification.
			}
			catch (Exception ex) when (ex.IsNotFatal())
			{
				viewService.ShowMessageBoxWithTelemetry(this, Resources.UpdateServiceAgentContainerView_FailedToSaveSchedule,
					Title, MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.FailedToSaveUpdateSchedule);
				Log.Warn(ex);
			}
		}

		private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
		{
			ChangeServer(e.SelectedServerId);
		}

		private void OnSelectedServerConnectionStatusChanged(object sender, ServerConnectionStateChangedEventArgs e)
		{
			// Reconnecting re-enables the page and reloads schedule and status; any other state
			// disables it.
			if (e.NewConnectionState == ServerConnectionState.Connected)
			{
				IsEnabled = true;
				PopulateScheduleAsync().FailOnFaulted();
				CheckUpdateVersionAsync().FailOnFaulted();
			}
			else
			{
				IsEnabled = false;
			}
		}

		/// <summary>
		/// Does nothing for the current id. Otherwise it sets both loading flags, then starts both
		/// reloads without awaiting them.
		/// </summary>
		private void ChangeServer(ServerId id)
		{
			if (id == serverId)
			{
				return;
			}
			serverId = id;
			IsStatusLoading = true;
			IsScheduleLoading = true;
			PopulateScheduleAsync().FailOnFaulted();
			CheckUpdateVersionAsync().FailOnFaulted();
		}

		private void OnServerCountChange(object sender, ServersChangedEventArgs e)
		{
			// Server count feeds ShouldShowWarningText, so all bindings are refreshed.
			NotifyAllPropertiesChanged();
		}

		private bool NewerVersionExists()
		{
			return !string.IsNullOrEmpty(LatestVersionText);
		}

		/// <summary>
		/// Runs only after the user confirms. The started flag stays true only when the facade
		/// returns true; a CommunicationException or a false result resets it so the user can try
		/// again.
		/// </summary>
		private async Task UpdateNowAsync()
		{
			var result = viewService.ShowMessageBoxWithTelemetry(this, Resources.UpdateServiceAgentContainerView_UpdateNowPrompt,
				Resources.UpdateServiceAgentContainerView_UpdateNow, MessageBoxButton.YesNo, MessageBoxImage.Warning, UserInteractionTelemetryResources.UpdateNow);

			if (result == MessageBoxResult.Yes)
			{
				IsUpgradeRequestStarted = true;
				bool updated = false;
				Telemetry.SendRecord(GetPageTelemetryRecord("UpdateServiceAgentManual", currentVersion, latestVersion, IsScheduleEnabled));
				try
				{
					updated = await updateServiceAgentFacade.UpdateNowAsync(serverId);
				}
				catch (CommunicationException ex)
				{
					Log.Warn(ex.Message);
					// Once the operation has failed, the corresponding UI elements should be updated
					// to allow the user to try again.
					IsUpgradeRequestStarted = false;
				}

				// updated is still false after a CommunicationException, so the failure message
				// box is shown in that case too.
				if (!updated)
				{
					Log.Warn("Failed to update");
					IsUpgradeRequestStarted = false;
					viewService.ShowMessageBox(Resources.UpdateServiceAgentContainerView_FailedWriteRegistry, Title, MessageBoxButton.OK, MessageBoxImage.Information);
				}
			}
		}


		/// <summary>
		/// On a communication failure it shows an error header, clears LatestVersionText and
		/// returns, leaving the stored version fields as they were. Otherwise the header comes from
		/// whether a new version exists, and LastError can override it.
		/// </summary>
		private async Task CheckUpdateVersionAsync()
		{
			UpdateServiceAgentDto updateVersionDto;
			try
			{
				updateVersionDto = await updateServiceAgentFacade.GetUpdateVersionAsync(serverId);
			}
			catch (CommunicationException ex)
			{
				Log.Warn("Failed to check new version: {0}", ex);
				UpdateStatusHeaderIcon = UpdateStatusIcon.Error;
				UpdateStatusHeaderText = Resources.ProgressErrorMessage_CommunicationError;
				LatestVersionText = string.Empty;
				IsStatusLoading = false;
				return;
			}

			CurrentVersionText = Resources.UpdateServiceAgentContainerView_CurrentVersion.FormatUI(updateVersionDto.CurrentVersion);
			if (updateVersionDto.NewUpdateVersion == null)
			{
				UpdateStatusHeaderIcon = UpdateStatusIcon.UpToDate;
				UpdateStatusHeaderText = Resources.UpdateServiceAgentContainerView_UpToDate;
				LatestVersionText = string.Empty;
			}
			else
			{
				UpdateStatusHeaderIcon = UpdateStatusIcon.UpdateAvailable;
				UpdateStatusHeaderText = Resources.UpdateServiceAgentContainerView_UpdateAvailable;
				LatestVersionText = Resources.UpdateServiceContainerView_UpdateVersion.FormatUI(updateVersionDto.NewUpdateVersion);
				UpdateNowButtonText = Resources.UpdateServiceAgentContainerView_UpdateNow;
			}

			// Overrides the header even when an update is available: with a new version and a
			// download error, the icon becomes Error, the text becomes the download message and
			// the button reads "try again", still visible because LatestVersionText is set.
			if (updateVersionDto.LastError != UpdateServiceAgentError.None)
			{
				UpdateStatusHeaderIcon = UpdateStatusIcon.Error;
				UpdateStatusHeaderText = updateVersionDto.LastError.ToErrorMessage();
				UpdateNowButtonText = Resources.UpdateServiceAgentContainerView_TryAgain;
			}


			currentVersion = updateVersionDto.CurrentVersion;
			latestVersion = updateVersionDto.NewUpdateVersion;
			IsStatusLoading = false;
		}

		/// <summary>
		/// The schedule flag is stored under FeatureFlagValue as invariant "True" or "False".
		/// </summary>
		private static TelemetryRecord GetPageTelemetryRecord(string telemetryConstant, string currentVersion, string latestVersion, bool isScheduleEnabled)
		{
			var telemetryProperties = new Dictionary<TelemetryProperty, string>
			{
				{ TelemetryProperty.FeatureFlagValue, isScheduleEnabled.ToString(CultureInfo.InvariantCulture) },
				{ TelemetryProperty.UpdateServiceAgentCurrentVersion, currentVersion },
				{ TelemetryProperty.UpdateServiceAgentLatestVersion, latestVersion }
			};

			return new TelemetryRecord
			{
				Label = telemetryConstant,
				Category = TelemetryCategory.ConfigurationPage,
				Properties = telemetryProperties
			};
		}

	}
}
