/*
 * Drives the server software-update configuration page: it shows the selected server's update
 * status, lets the user schedule automatic updates or pin a version label, and can start an
 * immediate download through the update service facade. On load it subscribes to server selection,
 * connection, server count, license and update-status events, then reads the schedule, asks the
 * server to check for updates and reads the version status; OnUnloaded detaches those handlers and
 * cancels pending saves. The loading flags (IsScheduleLoading, IsVersionLabelsLoading) suppress
 * the write-back that several property setters trigger, so values read from the server are not
 * echoed back as user edits. The serverId field is the target of every service call and is
 * replaced only through ChangeServer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.Telemetry;
using CA.Core;
using CA.Core.ApplicationSettings;
using CA.Core.Properties;
using CA.Core.RegistryAccess;
using CA.Core.Telemetering;
using CA.Core.Telemetering.Models;
using Client.Application.WhatsNew;
using Client.Common.LicenseHandlingNew;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Server.Update.Private;
using Client.Configuration.Server.Update.Private.Converters;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using WindowsClientApi.Common;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.Services.UpdateServiceAgent;

namespace Client.Configuration.Server.Update
{
    internal class PribeVoUpdateContainerViewModel : ServerConfigurationItemBase
    {
        private readonly IViewService viewService;
        private readonly IUpdateServiceAgentFacade updateServiceAgentFacade;
        private readonly IServerInformationService serverInformationService;
        private readonly IEventMessenger eventMessenger;
        private readonly ILicenseInformationService licenseInformationService;
        /// <summary>
        /// True when the registry InstallType reads "Client" or the registry cannot be read; it
        /// hides the multi-server warning.
        /// </summary>
        private readonly bool clientOnlyInstallation;
        /// <summary>
        /// Starts as Empty so that ChangeServer's equality check lets the first real selection
        /// through.
        /// </summary>
        private ServerId serverId = ServerId.Empty;
        private CancellationTokenSource applyScheduleCts;
        private CancellationTokenSource applyVersionLabelCts;
        private CancellationTokenSource registryListenerCts;
        /// <summary>
        /// Cached from the last successful status read and used only for telemetry records.
        /// </summary>
        private string latestVersion;
        /// <summary>
        /// Starts as the local product version and is replaced by the version the server reports.
        /// </summary>
        private string currentVersion;

        public PribeVoUpdateContainerViewModel(IConfigServerSelectionControlViewModel serverSelectionControlViewModel, 
            IViewService viewService, 
            IProductInformation productInformation,
            IUpdateServiceAgentFacade updateServiceAgentFacade,
            IServerInformationService serverInformationService, 
            IEventMessenger eventMessenger,
            ILicenseInformationService licenseInformationService,
            IKnownRegistryPaths knownRegistryPaths,
            IRegistryAccessorFactory registryAccessorFactory,
            IWhatsNewService whatsNewService)
            : base(viewService)
        {
            ServerSelectionViewModel = serverSelectionControlViewModel;
            // The selection control uses HasAccess, so only servers where the user can manage the
            // system are usable here.
            ServerSelectionViewModel.HasPermission = HasAccess;
            this.viewService = viewService;
            this.updateServiceAgentFacade = updateServiceAgentFacade;
            this.serverInformationService = serverInformationService;
            this.eventMessenger = eventMessenger;
            this.licenseInformationService = licenseInformationService;
            // Culture-ordered weekdays; ScheduledDayIndex is a position in this sequence, not a
            // DayOfWeek value.
            OrderedDayOfWeeks = OrderByFirstDayOfWeek.OrderWeekFromFirstDayOfWeek(CultureInfo.CurrentCulture);
            OrderOfDayInMonthOption = new List<WeekOfMonth> { WeekOfMonth.Every, WeekOfMonth.First, WeekOfMonth.Second, WeekOfMonth.Third, WeekOfMonth.Fourth };
            UpdateSoftwareVersionCommand = new RelayCommandAsync(DownloadNowAsync);
            OpenWhatsNewCommand = new RelayCommand(whatsNewService.OpenWhatsNewPage);
            currentVersion = productInformation.ProductVersion;
            // Shows the local product version until CheckUpdateVersionAsync replaces it with the
            // server's value.
            CurrentVersionText = ResourcesExtension.FormatUI(Properties.Resources.UpdateServiceAgentContainerView_CurrentVersion_Pro, currentVersion);

            var clientRegistry = registryAccessorFactory.CreateLocal64(knownRegistryPaths.ClientBasePath);
            try
            {
                clientOnlyInstallation = IsClientOnlyInstallation(clientRegistry);
            }
            catch (RegistryAccessException e)
            {
                // An unreadable registry is treated as a client-only installation, which hides the
                // multi-server warning.
                Log.Warn("Unable to access registry for InstallType: {0}", e.Message);
                clientOnlyInstallation = true;
            }

            IsEnabled = true;
            RegisterValidators();
        }

        public override string HelpTopic => "pribevo-update";

        public override string AutomationId => "software_upgrade_config_item";

        public override string TelemetryName => UserInteractionTelemetryResources.PribeVoUpdate;

        public override string Title => Properties.Resources.SoftwareUpgradeChecker_MenuTitle;

        public string PageTitle => Properties.Resources.SoftwareUpgradeChecker_PageTitle_Pro;

        public override string ToolTip => Properties.Resources.SoftwareUpgradeCheck_ToolTip;

        public override ConfigureItemId NavigationId { get { return ConfigureItemId.ServerUpdate; } }

        public IConfigServerSelectionControlViewModel ServerSelectionViewModel
        {
            get => Get<IConfigServerSelectionControlViewModel>();
            private set => Set(value);
        }

        /// <summary>
        /// Raises IsUpdateAllowed because that computed property reads this flag; the two loading
        /// flags below do the same.
        /// </summary>
        public bool IsEnabled
        {
            get => Get<bool>();
            set
            {
                Set(value);
                OnPropertyChanged(nameof(IsUpdateAllowed));
            }
        }

        public bool IsStatusLoading
        {
            get => Get<bool>();
            set
            {
                Set(value);
                OnPropertyChanged(nameof(IsUpdateAllowed));
            }
        }

        public bool IsScheduleLoading
        {
            get => Get<bool>();
            set
            {
                Set(value);
                OnPropertyChanged(nameof(IsUpdateAllowed));
            }
        }

        /// <summary>
        /// Set only by PopulateAvailableVersions, so the SelectedVersionLabel setter can tell a
        /// server-driven update from a user choice.
        /// </summary>
        public bool IsVersionLabelsLoading
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool DownloadInProgress
        {
            get => Get<bool>();
            set => Set(value);
        }

        public ICommand UpdateSoftwareVersionCommand { get; }

        public ICommand OpenWhatsNewCommand { get; }

        /// <summary>
        /// Refreshes every binding because IsUpdateNowButtonVisible, IsUpdatePanelVisible and
        /// ShouldShowMultiServerWarningText all depend on this text.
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

        public ObservableCollection<string> DetectedVersionLabels
        {
            get => Get<ObservableCollection<string>>();
            private set => Set(value);
        }

        /// <summary>
        /// A user choice (not loading) other than Latest turns the schedule off first, which itself
        /// queues a schedule save, and then sends the label. For example, picking a specific
        /// version with the schedule on causes both a debounced schedule save and a label save.
        /// </summary>
        public string SelectedVersionLabel
        {
            get => Get<string>();
            set
            {
                Set(value);
                if (!IsVersionLabelsLoading)
                {
                    if (IsScheduleEnabled && !value.Equals(Properties.Resources.Latest, StringComparison.OrdinalIgnoreCase))
                    {
                        IsScheduleEnabled = false;
                    }

                    ApplyVersionLabel();
                }

                OnPropertyChanged(nameof(IsScheduleToggleEnabled));
                OnPropertyChanged(nameof(ShouldShowScheduleLatestVersionInfo));
            }
        }

        /// <summary>
        /// The schedule toggle is usable only when Latest or nothing is selected; the next property
        /// is its complement for the info text.
        /// </summary>
        public bool IsScheduleToggleEnabled => string.IsNullOrEmpty(SelectedVersionLabel) || SelectedVersionLabel.Equals(Properties.Resources.Latest, StringComparison.OrdinalIgnoreCase);

        public bool ShouldShowScheduleLatestVersionInfo => !string.IsNullOrEmpty(SelectedVersionLabel) && !SelectedVersionLabel.Equals(Properties.Resources.Latest, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// The button needs an offered version text, no running download and a license that is not
        /// soft-unlicensed.
        /// </summary>
        public bool IsUpdateNowButtonVisible => !string.IsNullOrEmpty(LatestVersionText) && !DownloadInProgress && !IsSoftUnlicensed;

        public UpdateStatusIcon UpdateStatusHeaderIcon
        {
            get => Get<UpdateStatusIcon>();
            private set => Set(value);
        }

        /// <summary>
        /// User edits queue a debounced save; assignments during PopulateScheduleAsync are skipped
        /// because IsScheduleLoading is still true.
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
        /// Text that does not parse as a time in the current culture is kept for validation but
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
        /// Index into OrderedDayOfWeeks; ApplySchedule maps it back to a DayOfWeek before sending.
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

        public WeekOfMonth ScheduledWeekOfMonth
        {
            get => Get<WeekOfMonth>();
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
        /// Shown only with more than one known server, a visible update panel and a server
        /// installation.
        /// </summary>
        public bool ShouldShowMultiServerWarningText => serverInformationService.HasMoreThanOneServer && IsUpdatePanelVisible && !clientOnlyInstallation;

        public bool IsUpdatePanelVisible => IsUpdateNowButtonVisible;

        /// <summary>
        /// Plain auto-property with no change notification, so callers raise the dependent property
        /// changes themselves.
        /// </summary>
        public bool IsSoftUnlicensed { get; private set; }

        public bool IsUpdateAllowed => IsEnabled && !IsStatusLoading && !IsScheduleLoading && !IsSoftUnlicensed;

        public IOrderedEnumerable<DayOfWeek> OrderedDayOfWeeks { get; }

        public IEnumerable<WeekOfMonth> OrderOfDayInMonthOption { get; private set; }

        /// <summary>
        /// The loading flags are raised before anything is read so the loaded schedule and labels
        /// are not saved back. When a server is already selected, ChangeServer starts its own
        /// loads, and the awaited calls below run in addition to them.
        /// </summary>
        public override async Task OnLoadedAsync()
        {
            await base.OnLoadedAsync();
            IsStatusLoading = true;
            IsScheduleLoading = true;
            ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;
            ServerSelectionViewModel.SelectedServerConnectionStateChanged += OnSelectedServerConnectionStatusChanged;
            serverInformationService.ServerAdded += OnServerCountChange;
            serverInformationService.ServerRemoved += OnServerCountChange;
            licenseInformationService.LicenseInformationChanged += OnLicenseInformationChanged;
            var selectedServerId = ServerSelectionViewModel.SelectedServerId;
            if (selectedServerId != ServerId.Empty)
            {
                IsEnabled = serverInformationService.IsConnected(selectedServerId);
                IsSoftUnlicensed = IsSoftUnlicensedServer(selectedServerId);
                ChangeServer(selectedServerId);
            }

            // Status-change messages for the current server trigger a fresh version read.
            eventMessenger.Subscribe<UpdateStatusChangedEventArgs>(OnUpdateStatusChanged);

            await PopulateScheduleAsync();
            try
            {
                // Asks the server to look for updates before the version status is read; a
                // communication failure is only logged and the status read still runs.
                await updateServiceAgentFacade.CheckNowAsync(serverId, CancellationToken.None);
            }
            catch (CommunicationException e)
            {
                Log.Warn(e.Message);
            }

            await CheckUpdateVersionAsync();

            // Records the page visit with the versions and schedule state read above.
            Telemetry.SendRecord(
                GetPageTelemetryRecord(
                    "UpdateServiceAgent",
                    currentVersion,
                    latestVersion,
                    IsScheduleEnabled), false);
        }

        /// <summary>
        /// Cancelling the pending tokens stops a debounced schedule save or a label save from
        /// reaching the server after the page is left; nulling them keeps the later null checks
        /// valid.
        /// </summary>
        public override void OnUnloaded()
        {
            base.OnUnloaded();
            ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;
            ServerSelectionViewModel.SelectedServerConnectionStateChanged -= OnSelectedServerConnectionStatusChanged;
            serverInformationService.ServerAdded -= OnServerCountChange;
            serverInformationService.ServerRemoved -= OnServerCountChange;
            licenseInformationService.LicenseInformationChanged -= OnLicenseInformationChanged;
            if (registryListenerCts != null)
            {
                registryListenerCts.Cancel();
                registryListenerCts.Dispose();
                registryListenerCts = null;
            }

            if (applyScheduleCts != null)
            {
                applyScheduleCts.Cancel();
                applyScheduleCts.Dispose();
                applyScheduleCts = null;
            }

            if (applyVersionLabelCts != null)
            {
                applyVersionLabelCts.Cancel();
                applyVersionLabelCts.Dispose();
                applyVersionLabelCts = null;
            }

            eventMessenger.Unsubscribe<UpdateStatusChangedEventArgs>(OnUpdateStatusChanged);
        }

        /// <summary>
        /// Values the configuration search matches against.
        /// </summary>
        public override object[] GetFilterableObjects()
        {
            return new List<object> { Title, ToolTip, Group }.ToArray();
        }

        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            return permissions.CanManageSystem;
        }

        private bool IsClientOnlyInstallation(IRegistryAccessor clientRegistryAccessor)
        {
            // Exact, case-sensitive comparison; any other value counts as a server installation.
            return clientRegistryAccessor.GetString("InstallType") == "Client";
        }

        private void RegisterValidators()
        {
            // Validates ScheduleTimeText as a time so the field shows an error when ApplySchedule
            // cannot parse it.
            RegisterValidators(() => ScheduleTimeText, new DateTimeValidation(Properties.Resources.ValidationRuleMessage_EnterValidTimeFormat, true));
        }

        /// <summary>
        /// On a communication failure the settings stay null and IsScheduleLoading stays true, so
        /// schedule edits are not saved and IsUpdateAllowed stays false until a later load
        /// succeeds.
        /// </summary>
        private async Task PopulateScheduleAsync()
        {
            UpdateServiceAgentSettingsDto updateServiceAgentSettings = null;
            try
            {
                updateServiceAgentSettings = await updateServiceAgentFacade.GetScheduleAsync(serverId, CancellationToken.None);
            }
            catch (CommunicationException e)
            {
                Log.Warn(e.Message);
            }

            if (updateServiceAgentSettings != null)
            {
                // These assignments run while IsScheduleLoading is true, so none of their setters
                // triggers ApplySchedule.
                IsScheduleEnabled = updateServiceAgentSettings.IsScheduleEnabled;
                // The server stores the weekday as a DayOfWeek number, converted here to the
                // culture-ordered index.
                var day = (DayOfWeek)updateServiceAgentSettings.ScheduledDayOfWeek;
                ScheduledDayIndex = OrderByFirstDayOfWeek.RetrieveOrderedIndexOfSingleDayOfWeek(CultureInfo.CurrentCulture, day);
                ScheduledWeekOfMonth = (WeekOfMonth)updateServiceAgentSettings.ScheduledWeekOfMonth;
                // The stored time of day becomes a DateTime on the minimum date so it can be
                // formatted as a short time in the current culture.
                var dateTime = new DateTime(updateServiceAgentSettings.ScheduledTime.Ticks);
                ScheduleTimeText = dateTime.ToShortTimeString();
                // Cleared last so that only later user edits trigger saves.
                IsScheduleLoading = false;
            }
        }

        /// <summary>
        /// Each call cancels the previously queued save, so a burst of edits produces at most one
        /// request. A new token is created even when the time text fails to parse.
        /// </summary>
        private void ApplySchedule()
        {
            if (applyScheduleCts != null)
            {
                applyScheduleCts.Cancel();
                applyScheduleCts.Dispose();
            }

            applyScheduleCts = new CancellationTokenSource();
            if (!DateTime.TryParse(ScheduleTimeText, CultureInfo.CurrentCulture, DateTimeStyles.None, out var dateTime))
            {
                return;
            }

            // Maps the ordered index back to the DayOfWeek number; with a Monday-first culture,
            // index 6 gives Sunday, sent as 0.
            int scheduleDayOfWeek = (int)OrderedDayOfWeeks.ElementAt(ScheduledDayIndex);
            int scheduleWeekOfDay = (int)ScheduledWeekOfMonth;
            var settingsDto = new UpdateServiceAgentSettingsDto(IsScheduleEnabled, dateTime.TimeOfDay, scheduleDayOfWeek, scheduleWeekOfDay);
            // Runs unawaited; expected failures are handled inside ApplyScheduleAsync.
            ApplyScheduleAsync(settingsDto, applyScheduleCts.Token).CrashOnFaulted();
        }

        private async Task ApplyScheduleAsync(UpdateServiceAgentSettingsDto dto, CancellationToken ct)
        {
            try
            {
                // Captured before the delay so the save goes to the server that was selected when
                // the edit was made.
                var targetServerId = serverId;
                // One-second debounce: a newer edit cancels this token during the delay and
                // replaces this save.
                await Task.Delay(1000, ct);
                ct.ThrowIfCancellationRequested();
                await updateServiceAgentFacade.ModifyScheduleAsync(targetServerId, dto, ct);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // Any other non-fatal failure is reported to the user with a warning box and
                // logged.
                viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.UpdateServiceAgentContainerView_FailedToSaveSchedule, Properties.Resources.UpdateServiceAgentContainerView_FailedToSaveScheduleTitle,
                    MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.FailedToSaveUpdateSchedule);
                Log.Warn(e);
            }
        }

        private void ApplyVersionLabel()
        {
            // A null selection leaves the server's label unchanged.
            if (SelectedVersionLabel == null)
            {
                return;
            }

            // Cancels a label request still in flight so only the latest choice is applied.
            if (applyVersionLabelCts != null)
            {
                applyVersionLabelCts.Cancel();
                applyVersionLabelCts.Dispose();
            }

            applyVersionLabelCts = new CancellationTokenSource();
            // The Latest entry is sent as an empty string; PopulateAvailableVersions maps an empty
            // label back to Latest.
            var versionLabel = SelectedVersionLabel.Equals(Properties.Resources.Latest, StringComparison.OrdinalIgnoreCase) ? string.Empty : SelectedVersionLabel;
            ApplyVersionLabelAsync(versionLabel, applyVersionLabelCts.Token).CrashOnFaulted();
        }

        private async Task ApplyVersionLabelAsync(string selectedVersionLabel, CancellationToken ct)
        {
            try
            {
                // The label is set first and a check for the same server is requested afterwards,
                // under the same cancellation token.
                await updateServiceAgentFacade.SetVersionLabelAsync(serverId, selectedVersionLabel, ct);
                await updateServiceAgentFacade.CheckNowAsync(serverId, ct);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.UpdateServiceAgentContainerView_FailedToSaveSelectedVersion, Properties.Resources.UpdateServiceAgentContainerView_FailedToSaveSelectedVersionTitle,
                    MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.FailedToSaveSelectedUpdateVersion);
                Log.Warn(e);
            }
        }

        private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            ChangeServer(e.SelectedServerId);
        }

        private void OnSelectedServerConnectionStatusChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            // Connection events for servers other than the current one are ignored.
            if (e.ServerId != serverId)
            {
                return;
            }

            if (e.NewConnectionState == ServerConnectionState.Connected)
            {
                // On reconnect both the schedule and the version status are reloaded; any other
                // state disables the page and shows the communication error.
                IsEnabled = true;
                PopulateScheduleAsync().CrashOnFaulted();
                CheckUpdateVersionAsync().CrashOnFaulted();
            }
            else
            {
                IsEnabled = false;
                SetUnableToCommunicateWithServerError();
            }
        }

        private void OnUpdateStatusChanged(UpdateStatusChangedEventArgs e)
        {
            // Update-status messages arrive for every server; only the current server's trigger a
            // reload.
            if (e.ServerId != serverId)
            {
                return;
            }

            CheckUpdateVersionAsync().CrashOnFaulted();
        }

        private void OnLicenseInformationChanged(object sender, LicenseInformationChangedEventArgs e)
        {
            if (e.NewValue.ServerId != serverId)
            {
                return;
            }

            // IsSoftUnlicensed does not notify itself, so all properties that depend on it are
            // raised explicitly.
            IsSoftUnlicensed = e.NewValue.LicenseStatus == LicenseStatus.SoftUnlicensed;
            OnPropertyChanged(nameof(IsSoftUnlicensed));
            OnPropertyChanged(nameof(IsUpdateNowButtonVisible));
            OnPropertyChanged(nameof(IsUpdatePanelVisible));
            OnPropertyChanged(nameof(IsUpdateAllowed));
            OnPropertyChanged(nameof(ShouldShowMultiServerWarningText));
        }

        private bool IsSoftUnlicensedServer(ServerId id)
        {
            // A server without license information yields null here, which compares as not
            // soft-unlicensed.
            var licenseInformation = licenseInformationService.LicenseInformation.FirstOrDefault(l => l.ServerId == id);
            return licenseInformation?.LicenseStatus == LicenseStatus.SoftUnlicensed;
        }

        private void ChangeServer(ServerId id)
        {
            // Repeated selection events for the same server do not reload anything.
            if (id == serverId)
            {
                return;
            }

            serverId = id;
            // The loading flags are raised before the loads start so values from the new server
            // are not written back to it.
            IsStatusLoading = true;
            IsScheduleLoading = true;
            IsEnabled = true;
            IsSoftUnlicensed = IsSoftUnlicensedServer(id);
            OnPropertyChanged(nameof(IsSoftUnlicensed));
            OnPropertyChanged(nameof(IsUpdateNowButtonVisible));
            OnPropertyChanged(nameof(IsUpdatePanelVisible));
            OnPropertyChanged(nameof(IsUpdateAllowed));
            OnPropertyChanged(nameof(ShouldShowMultiServerWarningText));

            // Both loads run unawaited and in parallel.
            PopulateScheduleAsync().CrashOnFaulted();
            CheckUpdateVersionAsync().CrashOnFaulted();
        }

        private void OnServerCountChange(object sender, ServersChangedEventArgs e)
        {
            // The multi-server warning depends on the server count, so every binding is refreshed.
            NotifyAllPropertiesChanged();
        }

        private async Task DownloadNowAsync()
        {
            var dialogResult = viewService.ShowMessageBoxWithTelemetry(this, Properties.Resources.UpdateServiceAgentContainerView_UpdateNowPrompt_Pro, Properties.Resources.UpdateServiceAgentContainerView_UpdateNowTitle,
                MessageBoxButton.YesNo, MessageBoxImage.Warning, UserInteractionTelemetryResources.UpdateNow);

            if (dialogResult == MessageBoxResult.Yes)
            {
                // Stays false when the call throws, so the failure message is also shown after a
                // communication error.
                var result = false;     // Make sure it is false if getting an exception
                // Recorded as soon as the user confirms, before the download request is sent.
                Telemetry.SendRecord(GetPageTelemetryRecord(
                    "UpdateServiceAgentManual",
                    currentVersion,
                    latestVersion,
                    IsScheduleEnabled,
                    SelectedVersionLabel), false);

                try
                {
                    result = await updateServiceAgentFacade.DownloadNowAsync(serverId, CancellationToken.None);
                }
                catch (CommunicationException e)
                {
                    Log.Warn(e.Message);
                    NotifyAllPropertiesChanged();
                }

                // A false result from the service or a caught communication error both end here
                // with a warning box.
                if (!result)
                {
                    Log.Warn("Failed to update");
                    NotifyAllPropertiesChanged();
                    viewService.ShowMessageBox(Properties.Resources.UpdateServiceAgentContainerView_FailedWriteRegistry,
                        Title, MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        /// Derives the header icon, header text, offered version and download state from the
        /// server's status. A null NewUpdateVersion means up to date; a non-empty
        /// DownloadPercentage means a download is running, where "42" shows as progress and "100"
        /// shows the installing text; otherwise an update is available. A reported error then
        /// overrides the icon and text of any of these states.
        /// </summary>
        private async Task CheckUpdateVersionAsync()
        {
            UpdateServiceAgentDto dto;
            try
            {
                dto = await updateServiceAgentFacade.GetUpdateVersionAsync(serverId, CancellationToken.None);
            }
            catch (CommunicationException e)
            {
                // After a communication failure the error header is shown, the loading flag is
                // cleared and the labels and cached versions keep their previous values.
                Log.Warn("Failed to check new version: {0}", e);
                SetUnableToCommunicateWithServerError();
                IsStatusLoading = false;
                return;
            }

            CurrentVersionText = ResourcesExtension.FormatUI(Properties.Resources.UpdateServiceAgentContainerView_CurrentVersion_Pro, dto.CurrentVersion);
            if (dto.NewUpdateVersion == null)
            {
                UpdateStatusHeaderIcon = UpdateStatusIcon.UpToDate;
                UpdateStatusHeaderText = Properties.Resources.UpdateServiceAgentContainerView_UpToDate;
                LatestVersionText = string.Empty;
                DownloadInProgress = false;
            }
            else if (!string.IsNullOrEmpty(dto.DownloadPercentage))
            {
                // Do not show update icon
                UpdateStatusHeaderIcon = UpdateStatusIcon.None;
                UpdateStatusHeaderText = dto.DownloadPercentage == "100" ? Properties.Resources.UpdateServiceAgentContainerView_Installing :
                    ResourcesExtension.FormatUI(Properties.Resources.UpdateServiceAgentContainerView_DownloadProgress, dto.DownloadPercentage);

                // Hides the update button while the download or installation runs.
                DownloadInProgress = true;

                LatestVersionText = ResourcesExtension.FormatUI(Properties.Resources.UpdateServiceContainerView_UpdateVersion_Pro, dto.NewUpdateVersion);
            }
            else
            {
                UpdateStatusHeaderIcon = UpdateStatusIcon.UpdateAvailable;
                UpdateStatusHeaderText = Properties.Resources.UpdateServiceAgentContainerView_UpdateAvailable;
                LatestVersionText = ResourcesExtension.FormatUI(Properties.Resources.UpdateServiceContainerView_UpdateVersion_Pro, dto.NewUpdateVersion);
                UpdateNowButtonText = Properties.Resources.UpdateServiceAgentContainerView_UpdateNow;
                DownloadInProgress = false;
            }

            // Overrides whichever state was chosen above and turns the button into a retry.
            if (dto.LastError != UpdateServiceAgentError.None)
            {
                UpdateStatusHeaderIcon = UpdateStatusIcon.Error;
                UpdateStatusHeaderText = UpdateServiceAgentMessages.ToErrorMessage(dto.LastError);
                UpdateNowButtonText = Properties.Resources.UpdateServiceAgentContainerView_TryAgain;
                DownloadInProgress = false;
                Log.Warn("Update service encountered an error: {0}", UpdateStatusHeaderText);
            }

            // Runs after the status fields so the label list reflects the same response.
            PopulateAvailableVersions(dto.VersionLabel, dto.DetectedVersionLabels);
            currentVersion = dto.CurrentVersion;
            latestVersion = dto.NewUpdateVersion;
            // Cleared last so IsUpdateAllowed turns true only after every field is filled.
            IsStatusLoading = false;
        }

        private void SetUnableToCommunicateWithServerError()
        {
            UpdateStatusHeaderIcon = UpdateStatusIcon.Error;
            UpdateStatusHeaderText = Properties.Resources.ProgressErrorMessage_CommunicationError_Pro;
            // Clearing the offered version hides the update button and panel through
            // IsUpdateNowButtonVisible.
            LatestVersionText = string.Empty;
            DownloadInProgress = false;
        }

        private void PopulateAvailableVersions(string selectedVersionLabel, IReadOnlyCollection<string> detectedVersionLabels)
        {
            // Guards against re-entry; the SelectedVersionLabel assignment below must not start
            // another population or a save.
            if (IsVersionLabelsLoading)
            {
                return;
            }

            IsVersionLabelsLoading = true;

            if (detectedVersionLabels == null)
            {
                detectedVersionLabels = new Collection<string>();
            }

            // Sorts labels by parsed version, newest first; unparsable labels get a null key,
            // which sorts below every version, so they end up last. For example, "1.2", "1.10" and
            // "beta" become "1.10", "1.2", "beta", and Latest is prepended as the first entry.
            var newVersions = detectedVersionLabels.OrderByDescending(version =>
            {
                if (!Version.TryParse(version, out var parsedVersion))
                {
                    return null;
                }

                return parsedVersion;
            }).Prepend(Properties.Resources.Latest).ToList();

            // The bound collection is replaced only when its content changes, so repeated status
            // reads do not reset the list.
            if (DetectedVersionLabels == null || !DetectedVersionLabels.SequenceEqual(newVersions))
            {
                DetectedVersionLabels = new ObservableCollection<string>(newVersions);
            }

            
            // An empty label from the server means Latest.
            if (string.IsNullOrEmpty(selectedVersionLabel))
            {
                selectedVersionLabel = Properties.Resources.Latest;
            }

            // A label that is not in the list falls back to the first entry, which is always
            // Latest.
            SelectedVersionLabel = DetectedVersionLabels.FirstOrDefault(version => version == selectedVersionLabel) ?? DetectedVersionLabels.FirstOrDefault();

            IsVersionLabelsLoading = false;
        }

        /// <summary>
        /// The selected label is included only by the manual-update record; the page-visit record
        /// leaves it null.
        /// </summary>
        private static TelemetryRecord GetPageTelemetryRecord(string telemetryConstant, string currentVersion, string latestVersion, bool isScheduleEnabled, string selectedVersionLabel = null)
        {
            return new TelemetryRecord
            {
                Label = telemetryConstant,
                Category = TelemetryCategory.ManageCamera,
                Properties = new TelemetryProperties
                {
                    { TelemetryProperty.IsScheduleEnabled, isScheduleEnabled.ToString(CultureInfo.InvariantCulture) },
                    { TelemetryProperty.CurrentVersion, currentVersion},
                    { TelemetryProperty.LatestVersion, latestVersion},
                    { TelemetryProperty.SelectedVersionLabel, selectedVersionLabel}
                }
            };
        }
    }
}
