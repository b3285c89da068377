/*
 * Loads the general settings of the server picked in the selection control and writes each change
 * back to that server, one setting group at a time. On load, on a change of server and on
 * reconnect, UpdateValuesAsync reads every group at once while IsLoading is true, so property
 * setters fill the page without writing anything back. Once loading is done, a changed toggle
 * starts an Apply call that waits ApplySettingDelay on its own cancellation source before calling
 * the server. SMTP servers are kept as a list ranked from 1 to N, and alarm recipients are edited
 * locally and then sent with all system alarm flags.
 */
using System;
using Telvonex.Core.Threading.CrashOnFaulted;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using CA.Core.FeatureToggling;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Application.Smtp;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common.LogHandling;
using WindowsClientApi.Common.LogHandling.Dtos;
using WindowsClientApi.Common.Mail;
using WindowsClientApi.Common.ServerSettings;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.DebugLogging;
using WindowsClientApi.VideoSourceHandling.ExternalData;
using WindowsClientApi.Video.ExternalData;

namespace Client.Configuration.Server.General
{
    /// <summary>
    /// Settings page item for one server; OnLoaded and OnUnloaded attach and detach the selection
    /// events, and most writes check that the same server is still selected before touching the UI.
    /// </summary>
    public class ServerGeneralViewModel : ServerConfigurationItemBase
    {
        /// <summary>
        /// Wait in milliseconds before each write; while it runs, cancelling the group's token
        /// drops the write silently in the OperationCanceledException handler.
        /// </summary>
        private const int ApplySettingDelay = 1000;
        private readonly IAlarmFacade alarmFacade;
        private readonly IDebugLogSettingsFacade debugLogSettingsFacade;
        private readonly IProgressService progressService;
        private readonly CA.Core.FeatureToggling.IDevelopmentFeatures developmentFeatures;
        private readonly Client.Application.Settings.IGeneralUserSettings generalUserSettings;
        private readonly IDispatcherService dispatcherService;
        private readonly IMailFacade mailFacade;
        private readonly IViewService viewService;
        private readonly ILogSettingsFacade logSettingsFacade;
        private readonly IDeviceCommunicationSettingsFacade deviceCommunicationSettingsFacade;
        private readonly IExternalDataSettingsFacade externalDataSettingsFacade;
        private readonly Func<bool, SmtpServerModel, SmtpServerDialogViewModel> smtpServerDialogViewModelProvider;
        private readonly IExportConfigurationFacade exportConfigurationFacade;
        /// <summary>
        /// Token source for the current load; it is renewed in UpdateValues before each load and
        /// cancelled in OnUnloaded.
        /// </summary>
        private CancellationTokenSource loadCts;
        /// <summary>
        /// One token source for each group of writes, so a write of one group never touches another
        /// group's pending write.
        /// </summary>
        private CancellationTokenSource applyLogCts;
        private CancellationTokenSource applyExternalDataCts;
        private CancellationTokenSource applySmtpCts;
        private CancellationTokenSource applySystemAlarmCts;
        private CancellationTokenSource applyDebugLoggingCts;
        private CancellationTokenSource applyUseHostnamesCts;
        private CancellationTokenSource applyEnforceHostnamesCts;
        private CancellationTokenSource applyExportConfigurationCts;
        /// <summary>
        /// Values last read from or written to the server; ApplyLogSettingsAsync and
        /// ApplyExternalDataSettingsAsync roll the visible values back to these when a write fails.
        /// </summary>
        private uint daysToKeepLogsOriginal;
        private bool isLogAuditToFileEnabledOriginal;
        private bool isLogEventsToFileEnabledOriginal;
        private bool isLogAlarmsToFileEnabledOriginal;
        /// <summary>
        /// Set by every log property setter and cleared by a load or by ApplyLogSettings;
        /// ApplyLogSettings does nothing while it is false.
        /// </summary>
        private bool logSettingIsChanged;
        private uint externalDataRetentionTimeOriginal;

        /// <summary>
        /// Only stores dependencies, builds the commands and validators, and creates the child view
        /// models; nothing is read from the server until OnLoaded.
        /// </summary>
        public ServerGeneralViewModel(
            IAlarmFacade alarmFacade,
            IProgressService progressService,
            Client.Application.Settings.IGeneralUserSettings generalUserSettings,
            IDispatcherService dispatcherService,
            IMailFacade mailFacade,
            IViewService viewService,
            IConfigServerSelectionControlViewModel serverSelectionControlViewModel,
            ILogSettingsFacade logSettingsFacade,
            IExternalDataSettingsFacade externalDataSettingsFacade,
            Func<bool, SmtpServerModel, SmtpServerDialogViewModel> smtpServerDialogViewModelProvider,
            IExportConfigurationFacade exportConfigurationFacade,
            Func<Telvonex.ClientCommunication.Servers.ServerId, AdvancedServerSettingsControlViewModel> advancedServerSettingsControlViewModelProvider,
            IDebugLogSettingsFacade debugLogSettingsFacade,
            IDeviceCommunicationSettingsFacade deviceCommunicationSettingsFacade,
            Func<Telvonex.ClientCommunication.Servers.ServerId, ServerLanguageViewModel> serverLanguageViewModelProvider,
            Func<Telvonex.ClientCommunication.Servers.ServerId, ServerTelemetryViewModel> serverTelemetryViewModelProvider,
            Func<Telvonex.ClientCommunication.Servers.ServerId, ServerInternetAccessViewModel> serverInternetAccessViewModelProvider,
            IDevelopmentFeatures developmentFeatures)
            : base(viewService)
        {
            this.alarmFacade = alarmFacade;
            this.progressService = progressService;
            this.generalUserSettings = generalUserSettings;
            this.dispatcherService = dispatcherService;
            this.mailFacade = mailFacade;
            this.viewService = viewService;
            this.logSettingsFacade = logSettingsFacade;
            this.externalDataSettingsFacade = externalDataSettingsFacade;
            this.smtpServerDialogViewModelProvider = smtpServerDialogViewModelProvider;
            this.exportConfigurationFacade = exportConfigurationFacade;
            this.debugLogSettingsFacade = debugLogSettingsFacade;
            this.deviceCommunicationSettingsFacade = deviceCommunicationSettingsFacade;
            this.developmentFeatures = developmentFeatures;

            ServerSelectionViewModel = serverSelectionControlViewModel;
            // The selection control is given this item's access flag once, at construction time.
            ServerSelectionViewModel.HasPermission = HasAccess;

            // Starts with an empty model for ServerId.Empty, so HasSmtpServers and the SMTP
            // commands work before the first load replaces it.
            SmtpServers = new SmtpServersModel(0, 0, Telvonex.ClientCommunication.Servers.ServerId.Empty);
            // The type list is fixed to To, CC and BCC, and FirstOrDefault makes To the default
            // for a new recipient.
            TypeList = new List<RecipientTypeDto>{RecipientTypeDto.To,RecipientTypeDto.CC,RecipientTypeDto.BCC };
            SelectedType = TypeList.FirstOrDefault();
            Recipients = new ConcurrentObservableCollection<RecipientModel>();

            // The child view models get the server id selected at construction time;
            // UpdateValuesAsync later passes them the current id on each load.
            AdvancedServerSettingsControlViewModel = advancedServerSettingsControlViewModelProvider(ServerSelectionViewModel.SelectedServerId);
            ServerLanguageViewModel = serverLanguageViewModelProvider(ServerSelectionViewModel.SelectedServerId);
            ServerTelemetryViewModel = serverTelemetryViewModelProvider(ServerSelectionViewModel.SelectedServerId);
            ServerInternetAccessViewModel = serverInternetAccessViewModelProvider(ServerSelectionViewModel.SelectedServerId);

            // Ranks run from 1 to the number of servers, so rank 1 cannot move up and the last
            // rank cannot move down; with no selection the lifted comparison is false, which
            // disables both commands.
            IncreaseSmtpServerRankCommand = new RelayCommand(IncreaseSmtpServerRank, () => SelectedSmtpServer?.Rank > 1);
            DecreaseSmtpServerRankCommand = new RelayCommand(DecreaseSmtpServerRank, () => SelectedSmtpServer?.Rank < SmtpServers.Servers.Count());
            AddSmtpServerCommand = new RelayCommand(AddSmtpServer);
            RemoveSmtpServerCommand = new RelayCommand(RemoveSmtpServer, () => SelectedSmtpServer != null);
            EditSmtpServerCommand = new RelayCommand(EditSmtpServer, () => SelectedSmtpServer != null);
            // Testing needs at least one configured server.
            TestAllSmtpServersCommand = new RelayCommandAsync(TestAllSmtpServersAsync, () => SmtpServers.Servers.Count() > 0);
            DeselectSmtpServersCommand = new RelayCommand(() => SelectedSmtpServer = null, () => SelectedSmtpServer != null);

            // Recipient editing is allowed only while email notification is on; edit and remove
            // also need a selected recipient.
            SaveRecipientCommand = new RelayCommand(SaveRecipient, () => SendEmailNotification);
            EditRecipientCommand = new RelayCommand(EditRecipient, () => SendEmailNotification && SelectedRecipient != null);
            RemoveRecipientCommand = new RelayCommand(RemoveRecipient, () => SendEmailNotification && SelectedRecipient != null);
            DeselectRecipientsCommand = new RelayCommand(() => SelectedRecipient = null, () => SelectedRecipient != null);
            // Both apply commands are disabled during a load, so they cannot send values that are
            // only half loaded.
            ApplyLogSettingsCommand = new RelayCommand(ApplyLogSettings, () => !IsLoading);
            ApplyExternalDataSettingsCommand = new RelayCommand(ApplyExternalDataSettings, () => !IsLoading);

            // The address field is checked as an email address, with the rule set to allow an
            // empty string.
            RegisterValidators(() => RecipientAddress, new EmailValidationRule
            {
                IsAllowEmptyString = true
            });

            // The whole recipient list has its own rule; SaveRecipient and SendEmailNotification
            // rely on Validate() seeing this rule.
            RegisterValidators(() => Recipients, new RecipientListValidationRule());
        }

        public override string HelpTopic 
        { 
            get { return "server-settings"; }
        }

        public override string AutomationId
        {
            get { return "server_general_config_item"; }
        }

        public override string TelemetryName 
        { 
            get { return UserInteractionTelemetryResources.ServerSettings; } 
        }

        public override string Title
        {
            get { return Properties.Resources.Settings; }
        }

        public override string ToolTip
        {
            get { return Properties.Resources.Configuration_ServerGeneral_ToolTip; }
        }

        public override ConfigureItemId NavigationId
        {
            get { return ConfigureItemId.ServerSettings; }
        }

        /// <summary>
        /// These static titles are shown on the page and also returned by GetFilterableObjects.
        /// </summary>
        public static string LogTitle
        {
            get { return Properties.Resources.ServerConfigurationViewModel_LogTitle; }
        }

        public static string StorageTitle 
        { 
            get { return Properties.Resources.ServerConfigurationViewModel_StorageTitle; } 
        }

        public static string ExportTitle
        {
            get { return Properties.Resources.ServerConfigurationViewModel_ExportTitle; }
        }

        public static string ExternalDataTitle
        {
            get { return Properties.Resources.ServerConfigurationViewModel_ExternalDataTitle; }
        }

        public static string SmtpTitle
        {
            get { return Properties.Resources.ServerConfigurationViewModel_SmtpTitle; }
        }

        public static string SystemAlarmTitle
        {
            get { return Properties.Resources.ServerConfigurationViewModel_SystemAlarmTitle; }
        }

        public AdvancedServerSettingsControlViewModel AdvancedServerSettingsControlViewModel { get; }
        public ServerLanguageViewModel ServerLanguageViewModel { get; }
        public ServerTelemetryViewModel ServerTelemetryViewModel { get; }
        public ServerInternetAccessViewModel ServerInternetAccessViewModel { get; }

        public ICommand IncreaseSmtpServerRankCommand { get; }

        public ICommand DecreaseSmtpServerRankCommand { get; }

        public ICommand TestAllSmtpServersCommand { get; }

        public ICommand AddSmtpServerCommand { get; }

        public ICommand EditSmtpServerCommand { get; }

        public ICommand RemoveSmtpServerCommand { get; }

        public ICommand DeselectSmtpServersCommand { get; }

        public ICommand SaveRecipientCommand { get; }

        public ICommand EditRecipientCommand { get; }

        public ICommand RemoveRecipientCommand { get; }

        public ICommand DeselectRecipientsCommand { get; }

        public ICommand ApplyLogSettingsCommand { get; }

        public ICommand ApplyExternalDataSettingsCommand { get; }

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

        /// <summary>
        /// Read from the development feature flags on each get, not stored.
        /// </summary>
        public bool HasInternetAccessFeatureEnabled => developmentFeatures.EnableAllowInternetAccessCheckBox;

        /// <summary>
        /// True while UpdateValuesAsync runs; the setters of the server-backed properties check it
        /// and skip their write, so loaded values are not sent straight back.
        /// </summary>
        public bool IsLoading
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// False when SmtpServers is null or the list is empty; the SmtpServers setter and
        /// ApplySmtpServers raise its change notification.
        /// </summary>
        public bool HasSmtpServers => SmtpServers?.Servers.Any() ?? false;

        public SmtpServersModel SmtpServers
        {
            get => Get<SmtpServersModel>();
            set
            {
                Set(value);
                // HasSmtpServers is computed, so it needs its own notification whenever the model
                // is replaced.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(HasSmtpServers)));
            }
        }

        public SmtpServerModel SelectedSmtpServer
        {
            get => Get<SmtpServerModel>();
            set => Set(value);
        }

        /// <summary>
        /// Turning notification off always writes; turning it on writes only when Validate()
        /// passes, so an invalid recipient list is not sent with notification switched on.
        /// </summary>
        public bool SendEmailNotification
        {
            get => Get<bool>();
            set
            {
                Set(value);
                if (IsLoading) return;
                if (!value || Validate())
                {
                    // Recipients.ToList() takes a snapshot, so later edits to the collection do
                    // not change the pending write.
                    ApplySystemAlarm(ServerSelectionViewModel.SelectedServerId, Recipients.ToList(), value, IsDeviceConnectionAlarmEnabled, IsWindowsTimeServiceAlarmEnabled, IsDiskFullAlarmEnabled);
                }
            }
        }

        /// <summary>
        /// Each alarm flag setter sends the full alarm settings, with its own new value and the
        /// current values of all the others.
        /// </summary>
        public bool IsDeviceConnectionAlarmEnabled
        {
            get => Get<bool>();
            set
            {
                Set(value);
                if (IsLoading) return;
                ApplySystemAlarm(ServerSelectionViewModel.SelectedServerId, Recipients.ToList(), SendEmailNotification, value, IsWindowsTimeServiceAlarmEnabled,IsDiskFullAlarmEnabled );
            }
        }

        public bool IsWindowsTimeServiceAlarmEnabled
        {
            get => Get<bool>();
            set
            {
                Set(value);
                if (IsLoading) return;
                ApplySystemAlarm(ServerSelectionViewModel.SelectedServerId, Recipients.ToList(), SendEmailNotification, IsDeviceConnectionAlarmEnabled, value, IsDiskFullAlarmEnabled);
            }
        }

        public bool IsDiskFullAlarmEnabled
        {
            get => Get<bool>();
            set
            {
                Set(value);
                if (IsLoading) return;
                ApplySystemAlarm(ServerSelectionViewModel.SelectedServerId, Recipients.ToList(), SendEmailNotification, IsDeviceConnectionAlarmEnabled, IsWindowsTimeServiceAlarmEnabled, value);
            }
        }

        /// <summary>
        /// A change outside loading writes the default for including audio in exports after the
        /// delay.
        /// </summary>
        public bool IncludeAudioDefault 
        { 
            get => Get<bool>();
            set
            {
                Set(value);
                if (IsLoading) return;
                ApplyExportConfigurationSettings(ServerSelectionViewModel.SelectedServerId, value);
            }
        }

        /// <summary>
        /// The two hostname flags have separate token sources, so changing one does not affect the
        /// pending write of the other.
        /// </summary>
        public bool IsUseHostnamesEnabled
        {
            get => Get<bool>();
            set
            {
                Set(value);
                if (IsLoading) return;
                ApplyUseHostnames(ServerSelectionViewModel.SelectedServerId, value);
            }
        }

        public bool IsEnforceHostnamesEnabled
        {
            get => Get<bool>();
            set
            {
                Set(value);
                if (IsLoading) return;
                ApplyEnforceHostnames(ServerSelectionViewModel.SelectedServerId, value);
            }
        }

        /// <summary>
        /// Outside loading, this write also adds an info log line in ApplyDebugLoggingAsync.
        /// </summary>
        public bool EnableVerboseDebugLogs
        {
            get => Get<bool>();
            set
            {
                Set(value);
                if (IsLoading) return;
                ApplyDebugLogging(ServerSelectionViewModel.SelectedServerId, value);
            }
        }

        /// <summary>
        /// Only filled by UpdateDebugLogSettingsAsync; its setter sends nothing to the server.
        /// </summary>
        public bool IsUsingCustomDebugLogConfigurationFile
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// The save button text depends on this flag, so its change is announced together with it.
        /// </summary>
        public bool IsEditingRecipient
        {
            get => Get<bool>();
            set
            {
                Set(value);
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(SaveRecipientButtonName)));
            }
        }

        public string SaveRecipientButtonName
        {
            get
            {
                return IsEditingRecipient
                    ? Properties.Resources.ServerConfigurationViewModel_AddButtonName_Change
                    : Properties.Resources.Add;
            }
        }

        public IConcurrentObservableCollection<RecipientModel> Recipients
        {
            get => Get<IConcurrentObservableCollection<RecipientModel>>();
            set => Set(value);
        }

        /// <summary>
        /// Picking another recipient, or clearing the selection, always leaves edit mode first, so
        /// an unfinished edit is dropped rather than applied to the new selection.
        /// </summary>
        public RecipientModel SelectedRecipient
        {
            get => Get<RecipientModel>();
            set
            {
                IsEditingRecipient = false;
                Set(value);
            }
        }

        public IEnumerable<RecipientTypeDto> TypeList
        {
            get => Get<IEnumerable<RecipientTypeDto>>();
            set => Set(value);
        }

        public RecipientTypeDto SelectedType 
        { 
            get => Get<RecipientTypeDto>();
            set => Set(value);
        }

        public string RecipientAddress
        {
            get => Get<string>();
            set => Set(value);
        }

        /// <summary>
        /// Marks the log settings as changed but does not write; the value is sent by
        /// ApplyLogSettingsCommand or with the next change of a log file toggle.
        /// </summary>
        public uint DaysToKeepLogs
        {
            get => Get<uint>();
            set
            {
                Set(value);
                logSettingIsChanged = true;
            }
        }

        /// <summary>
        /// The three log file toggles write all log settings at once, including a DaysToKeepLogs
        /// value still waiting to be applied.
        /// </summary>
        public bool IsLogAuditToFileEnabled
        {
            get => Get<bool>();
            set
            {
                Set(value);
                logSettingIsChanged = true;
                if (IsLoading) return;
                ApplyLogSettings();
            }
        }

        public bool IsLogEventsToFileEnabled
        {
            get => Get<bool>();
            set
            {
                Set(value);
                logSettingIsChanged = true;
                if (IsLoading)return;
                ApplyLogSettings();
            }
        }

        public bool IsLogAlarmsToFileEnabled
        {
            get => Get<bool>();
            set
            {
                Set(value);
                logSettingIsChanged = true;
                if (IsLoading) return;
                ApplyLogSettings();
            }
        }

        /// <summary>
        /// Writing happens only through ApplyExternalDataSettingsCommand, never from the setter.
        /// </summary>
        public uint ExternalDataRetentionTime
        {
            get => Get<uint>();
            set => Set(value);
        }

        /// <summary>
        /// Subscribes before loading, so a change of server during the first load also starts a
        /// fresh load.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();

            ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;
            ServerSelectionViewModel.SelectedServerConnectionStateChanged += OnSelectedServerConnectionStatusChanged;
            UpdateValues();
        }

        /// <summary>
        /// Unsubscribes first, so no event can start a new load after the pending one is cancelled;
        /// the log, external data, SMTP, system alarm and debug logging sources are disposed here.
        /// </summary>
        public override void OnUnloaded()
        {
            base.OnUnloaded();

            ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;
            ServerSelectionViewModel.SelectedServerConnectionStateChanged -= OnSelectedServerConnectionStatusChanged;

            CancellationTokenHandler.CancelRequest(ref loadCts);
            CancellationTokenHandler.DisposeCancellationTokenSource(ref applyLogCts);
            CancellationTokenHandler.DisposeCancellationTokenSource(ref applyExternalDataCts);
            CancellationTokenHandler.DisposeCancellationTokenSource(ref applySmtpCts);
            CancellationTokenHandler.DisposeCancellationTokenSource(ref applySystemAlarmCts);
            CancellationTokenHandler.DisposeCancellationTokenSource(ref applyDebugLoggingCts);
        }

        /// <summary>
        /// Returns the texts of this page, including the section titles and the texts of the
        /// embedded child views.
        /// </summary>
        public override object[] GetFilterableObjects()
        {
            return new object[]
            {
                Title,
                ToolTip,
                Group, //Subtitle describing where this config item is located in this dialog
                ExportTitle,
                SmtpTitle,
                LogTitle,
                ExternalDataTitle,
                SystemAlarmTitle,
                Properties.Resources.ServerConfigurationViewModel_CommunicationConfigurationTitle,
                Properties.Resources.ServerLanguageControl_ServerLanguageTitle,
                Properties.Resources.GeneralSetting_Feedback,
                Properties.Resources.Advanced
            };
        }

        /// <summary>
        /// The token source is renewed before each load, and the load runs without being awaited;
        /// CrashOnFaulted receives its task.
        /// </summary>
        private void UpdateValues()
        {
            CancellationTokenHandler.RenewCancellationTokenSource(ref loadCts);
            UpdateValuesAsync(ServerSelectionViewModel.SelectedServerId, loadCts.Token).CrashOnFaulted();
        }

        /// <summary>
        /// IsEnabled is set true at the start and becomes false only when a read fails; IsLoading
        /// brackets the whole load and is reset in finally, even after cancellation.
        /// </summary>
        private async Task UpdateValuesAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, CancellationToken ct)
        {
            IsEnabled = true;
            try
            {
                IsLoading = true;
                // All twelve reads run at once with the same token; if any read fails, the one
                // handler below shows a single message for the whole page.
                await Task.WhenAll(new List<Task>
                {
                    UpdateLogSettingsAsync(serverId, ct),
                    UpdateExternalDataSettingsAsync(serverId, ct),
                    AdvancedServerSettingsControlViewModel.UpdateAdvancedServerSettingsAsync(serverId, ct),
                    UpdateSmtpAsync(serverId, ct),
                    UpdateSystemAlarmAsync(serverId, ct),
                    UpdateExportConfigurationAsync(serverId, ct),
                    UpdateDebugLogSettingsAsync(serverId, ct),
                    UpdateIsEnforceHostnamesEnabledAsync(serverId, ct),
                    UpdateIsUseHostnamesEnabledAsync(serverId, ct),
                    ServerLanguageViewModel.UpdateServerLanguageSettingsAsync(serverId, ct),
                    ServerTelemetryViewModel.LoadServerTelemetrySettingsAsync(serverId, ct),
                    ServerInternetAccessViewModel.LoadServerInternetAccessSettingsAsync(serverId, ct)
                });
            }
            catch (OperationCanceledException)
            {
                // Connection cancelled
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // A failed read disables the page until the next successful load, so values only
                // partly loaded cannot be edited and written back.
                IsEnabled = false;
                viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow,
                            Properties.Resources.ServerConfigurationViewModel_Get_Failed, Title, MessageBoxButton.OK,
                            MessageBoxImage.Warning, UserInteractionTelemetryResources.FailedToRetrieveConfiguration);
                Log.Warn(e);
            }
            finally
            {
                IsLoading = false;
            }
        }
        private async Task UpdateIsEnforceHostnamesEnabledAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, CancellationToken ct)
        {
            // Assigning during a load does not write back, because the setter checks IsLoading.
            IsEnforceHostnamesEnabled = await deviceCommunicationSettingsFacade.GetIsEnforceHostnamesEnabledAsync(serverId, ct);
        }

        private async Task UpdateIsUseHostnamesEnabledAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, CancellationToken ct)
        {
            IsUseHostnamesEnabled = await deviceCommunicationSettingsFacade.GetIsUseHostnamesEnabledAsync(serverId, ct);
        }
        
        private async Task UpdateExportConfigurationAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, CancellationToken ct)
        {
            // Commands are requeried after the read, because their can-execute state depends on
            // loaded values.
            IncludeAudioDefault = (await exportConfigurationFacade.GetExportConfigurationSettingsAsync(serverId, ct)).IncludeAudioDefaultValue;
            CommandManager.InvalidateRequerySuggested();
        }

        private async Task UpdateSystemAlarmAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, CancellationToken ct)
        {
            // The list is replaced, not merged: it is cleared and the selection reset before the
            // server's recipients are added; a null list on the server leaves it empty.
            var alarmSettings = await alarmFacade.GetSystemAlarmNotificationAsync(serverId, ct);
            Recipients.Clear();
            SelectedRecipient = null;
            if (alarmSettings.Recipients != null)
            {
                Recipients.AddRange(alarmSettings.Recipients.Select(DtoModelConverter.ConvertToRecipientModel));
            }
            // These assignments happen while IsLoading is true, so the setters neither validate
            // nor write.
            SendEmailNotification = alarmSettings.SendEmailNotification;
            IsDeviceConnectionAlarmEnabled = alarmSettings.IsDeviceConnectionAlarmEnabled;
            IsWindowsTimeServiceAlarmEnabled = alarmSettings.IsWindowsTimeServiceAlarmEnabled;
            IsDiskFullAlarmEnabled = alarmSettings.IsDiskFullAlarmEnabled;
            CommandManager.InvalidateRequerySuggested();
        }

        private async Task UpdateDebugLogSettingsAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, CancellationToken ct)
        {
            // Both the verbose flag and whether a custom configuration file is in use come from
            // one read.
            var debugLogSettings = await debugLogSettingsFacade.GetDebugLogSettingsAsync(serverId, ct);
            EnableVerboseDebugLogs = debugLogSettings.EnableDebugLogs;
            IsUsingCustomDebugLogConfigurationFile = debugLogSettings.IsUsingCustomFile;
        }

        private async Task UpdateSmtpAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, CancellationToken ct)
        {
            var mailAccounts = await mailFacade.GetMailAccountsAsync(serverId, ct);

            // The new model is built and assigned on the UI thread at ContextIdle priority; the
            // selection is cleared right after the dispatch is queued.
            dispatcherService.DispatchOnUIThread(() =>
            {
                SmtpServers = Converter.ConvertToSmtpServersModel(mailAccounts);
            }, DispatcherPriority.ContextIdle);

            SelectedSmtpServer = null;
            CommandManager.InvalidateRequerySuggested();
        }

        private async Task UpdateLogSettingsAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, CancellationToken ct)
        {
            // This read is not given the load token.
            var settings = await logSettingsFacade.GetLogSettingsAsync(serverId);
            // A null settings result keeps every current value, and each original is taken after
            // the assignment, so it matches what is shown.
            DaysToKeepLogs     = (uint?)settings?.DaysToKeepLogs ?? DaysToKeepLogs;
            daysToKeepLogsOriginal = DaysToKeepLogs;

            IsLogAuditToFileEnabled = settings?.IsLogAuditToFileEnabled ?? IsLogAuditToFileEnabled;
            isLogAuditToFileEnabledOriginal = IsLogAuditToFileEnabled;

            IsLogEventsToFileEnabled = settings?.IsLogEventsToFileEnabled ?? IsLogEventsToFileEnabled;
            isLogEventsToFileEnabledOriginal = IsLogEventsToFileEnabled;
            
            IsLogAlarmsToFileEnabled = settings?.IsLogAlarmsToFileEnabled ?? IsLogAlarmsToFileEnabled;
            isLogAlarmsToFileEnabledOriginal = IsLogAlarmsToFileEnabled;

            // The setters above set the change flag; clearing it here keeps loaded values from
            // counting as an unsaved change.
            logSettingIsChanged = false;
        }

        private async Task UpdateExternalDataSettingsAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, CancellationToken ct)
        {
            var externalDataSettings = await externalDataSettingsFacade.GetExternalDataSettingsAsync(serverId, ct);

            // Same fallback as for the log settings: a null result keeps the current retention
            // time.
            ExternalDataRetentionTime = externalDataSettings?.RetentionTime ?? ExternalDataRetentionTime;
            externalDataRetentionTimeOriginal = ExternalDataRetentionTime;            
        }

        /// <summary>
        /// Starts the write without awaiting it; HasSmtpServers is announced at once, because add
        /// and remove have already changed the local list.
        /// </summary>
        private void ApplySmtpServers(Telvonex.ClientCommunication.Servers.ServerId serverId, SmtpServersModel smtpServersModel, bool useDelay = false)
        {
            CancellationTokenHandler.RenewCancellationTokenSource(ref applySmtpCts);
            ApplySmtpServersAsync(serverId, smtpServersModel, useDelay, applySmtpCts.Token).CrashOnFaulted();
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(HasSmtpServers)));
        }

        private async Task ApplySmtpServersAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, SmtpServersModel smtpServersModel, bool useDelay, CancellationToken ct)
        {
            try
            {
                // Only rank changes pass true, so clicking up or down several times in a row can
                // leave just the last write running after the delay.
                if (useDelay)
                {
                    await Task.Delay(ApplySettingDelay, ct);
                }
                // The server returns the stored accounts; the list is rebuilt from that reply only
                // when it is not null and the same server is still selected.
                var mailAccount = await mailFacade.SetMailAccountsAsync(serverId, Converter.ConvertToMailAccountListDto(smtpServersModel), ct);

                if (mailAccount != null && ServerSelectionViewModel.SelectedServerId == serverId)
                {
                    var lastSelected = SelectedSmtpServer;
                    SmtpServers = Converter.ConvertToSmtpServersModel(mailAccount);
                    if (lastSelected != null)
                    {
                        // The model is rebuilt, so the old selection object is gone; the row is
                        // found again by rank, which gives null if no server has that rank.
                        SelectedSmtpServer = SmtpServers.Servers.FirstOrDefault(s => s.Rank == lastSelected.Rank);   //Restore selected row, if update successfull
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // Connection cancelled
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
                viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Properties.Resources.SmtpServers_Failed_Set, Title, MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.FailedToUpdateSmtpServers);
            }
            finally
            {
                // Runs after success, failure and cancellation alike, re-enabling the page
                // disabled by add, edit and remove.
                IsEnabled = true;
            }
        }

        private void ApplyLogSettings()
        {
            // Without a pending change there is no write, so toggles set during a load or just
            // after a write send nothing.
            if (!logSettingIsChanged)
                return;

            // The flag is cleared before the write starts; a failure restores the originals
            // through Set, which does not mark the settings as changed again.
            logSettingIsChanged = false;
            CancellationTokenHandler.RenewCancellationTokenSource(ref applyLogCts);
            ApplyLogSettingsAsync(ServerSelectionViewModel.SelectedServerId, DaysToKeepLogs, IsLogAuditToFileEnabled, IsLogEventsToFileEnabled, IsLogAlarmsToFileEnabled, applyLogCts.Token).CrashOnFaulted();
        }

        private async Task ApplyLogSettingsAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, uint daysToKeepLogs, bool isLogAuditToFileEnabled, bool isLogEventsToFileEnabled, bool isLogAlarmsToFileEnabled, CancellationToken ct)
        {
            try
            {
                // The values are copied into parameters when the write starts, so changes made
                // during the delay go to the next write, not this one.
                await Task.Delay(ApplySettingDelay, ct);

                var settings = new LogSettingsDto(serverId, (int)daysToKeepLogs, isLogAuditToFileEnabled,
                    isLogEventsToFileEnabled, isLogAlarmsToFileEnabled);
                await logSettingsFacade.SetLogSettingsAsync(settings);
                // The page is updated only if the user is still on the same server, so a late
                // reply cannot overwrite another server's values.
                if (ServerSelectionViewModel.SelectedServerId == serverId)
                {
                    // Set with a property name stores the value without running the setter, so
                    // this does not start another write or set the change flag.
                    Set((uint)settings.DaysToKeepLogs, nameof(DaysToKeepLogs));
                    daysToKeepLogsOriginal = DaysToKeepLogs;

                    Set(settings.IsLogAuditToFileEnabled, nameof(IsLogAuditToFileEnabled));
                    isLogAuditToFileEnabledOriginal = IsLogAuditToFileEnabled;

                    Set(settings.IsLogEventsToFileEnabled, nameof(IsLogEventsToFileEnabled));
                    isLogEventsToFileEnabledOriginal = IsLogEventsToFileEnabled;

                    Set(settings.IsLogAlarmsToFileEnabled, nameof(IsLogAlarmsToFileEnabled));
                    isLogAlarmsToFileEnabledOriginal = IsLogAlarmsToFileEnabled;
                }
            }
            catch (OperationCanceledException)
            {
                // Connection cancelled
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
                // On failure the previous values are restored, again only for the server still
                // shown; the message box is shown in either case.
                if (ServerSelectionViewModel.SelectedServerId == serverId)
                {
                    Set(daysToKeepLogsOriginal, nameof(DaysToKeepLogs));
                    Set(isLogAuditToFileEnabledOriginal, nameof(IsLogAuditToFileEnabled));
                    Set(isLogEventsToFileEnabledOriginal, nameof(IsLogEventsToFileEnabled));
                    Set(isLogAlarmsToFileEnabledOriginal, nameof(IsLogAlarmsToFileEnabled));
                }
                viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Properties.Resources.DeleteLogInterval_Failed_Set, Title, MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.FailedToSetNumberOfDaysToKeepLogs);
            }
        }

        /// <summary>
        /// Sends the retention time now shown; the token source is renewed first, as for the other
        /// groups.
        /// </summary>
        private void ApplyExternalDataSettings()
        {
            CancellationTokenHandler.RenewCancellationTokenSource(ref applyExternalDataCts);
            ApplyExternalDataSettingsAsync(ServerSelectionViewModel.SelectedServerId, ExternalDataRetentionTime, applyExternalDataCts.Token).CrashOnFaulted();
        }

        private async Task ApplyExternalDataSettingsAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, uint externalDataRetentionTime, CancellationToken ct)
        {
            try
            {
                await Task.Delay(ApplySettingDelay, ct);

                var externalDataSettings = new ExternalDataSettingsDto(serverId, externalDataRetentionTime);

                await externalDataSettingsFacade.SetExternalDataSettingsAsync(externalDataSettings, ct);
                // As for the log settings: the reply updates the value and its original only while
                // the same server is selected.
                if (ServerSelectionViewModel.SelectedServerId == serverId)
                {
                    Set(externalDataSettings.RetentionTime, nameof(ExternalDataRetentionTime));
                    externalDataRetentionTimeOriginal = ExternalDataRetentionTime;
                }
            }
            catch (OperationCanceledException)
            {
                // Connection cancelled
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
                // A failed write puts back the last known retention time, shown only if the same
                // server is still selected.
                if (ServerSelectionViewModel.SelectedServerId == serverId)
                {
                    Set(externalDataRetentionTimeOriginal, nameof(ExternalDataRetentionTime));
                }
                viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Properties.Resources.ServerConfigurationViewModel_SetExternalDataSettingsFailed, Title, MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.FailedToSetNumberOfDaysToKeepExternalData);
            }
        }

        private void ApplyUseHostnames(Telvonex.ClientCommunication.Servers.ServerId serverId, bool isUseHostnamesEnabled)
        {
            CancellationTokenHandler.RenewCancellationTokenSource(ref applyUseHostnamesCts);
            ApplyUseHostnamesAsync(serverId, isUseHostnamesEnabled, applyUseHostnamesCts.Token).CrashOnFaulted();
        }

        /// <summary>
        /// Nothing is reloaded after this write; the checkbox keeps the user's value even when the
        /// write fails.
        /// </summary>
        private async Task ApplyUseHostnamesAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, bool isUseHostnamesEnabled, CancellationToken ct)
        {
            try
            {
                await Task.Delay(ApplySettingDelay, ct);
                await deviceCommunicationSettingsFacade.SetIsUseHostnamesEnabledAsync(serverId, isUseHostnamesEnabled, ct);
            }
            catch (OperationCanceledException)
            {
                // ignored
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
                viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Properties.Resources.SetUseHostname_Failed, Title, MessageBoxButton.OK, MessageBoxImage.Warning, "Updating use hostname setting failed");
            }
        }

        private void ApplyEnforceHostnames(Telvonex.ClientCommunication.Servers.ServerId serverId, bool isEnforceHostnamesEnabled)
        {
            CancellationTokenHandler.RenewCancellationTokenSource(ref applyEnforceHostnamesCts);
            ApplyEnforceHostnamesAsync(serverId, isEnforceHostnamesEnabled, applyEnforceHostnamesCts.Token).CrashOnFaulted();
        }

        /// <summary>
        /// Same flow as ApplyUseHostnamesAsync, on the enforce flag and its own token source.
        /// </summary>
        private async Task ApplyEnforceHostnamesAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, bool isEnforceHostnamesEnabled, CancellationToken ct)
        {
            try
            {
                await Task.Delay(ApplySettingDelay, ct);
                await deviceCommunicationSettingsFacade.SetIsEnforceHostnamesEnabledAsync(serverId, isEnforceHostnamesEnabled, ct);
            }
            catch (OperationCanceledException)
            {
                // ignored
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
                viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Properties.Resources.SetEnforceHostname_Failed, Title, MessageBoxButton.OK, MessageBoxImage.Warning, "Updating enforce hostname setting failed");
            }
        }

        private void ApplyExportConfigurationSettings(Telvonex.ClientCommunication.Servers.ServerId serverId, bool includeAudioDefault)
        {
            CancellationTokenHandler.RenewCancellationTokenSource(ref applyExportConfigurationCts);
            ApplyExportConfigurationSettingsAsync(serverId, includeAudioDefault, applyExportConfigurationCts.Token).CrashOnFaulted();
        }

        /// <summary>
        /// The cancellation token is used only during the delay; the write itself is called without
        /// it.
        /// </summary>
        private async Task ApplyExportConfigurationSettingsAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, bool includeAudioDefault, CancellationToken ct)
        {
            try
            {
                await Task.Delay(ApplySettingDelay, ct);

                await exportConfigurationFacade.SetExportConfigurationSettingsAsync(serverId, new ExportConfigurationSettingsDto(includeAudioDefault));
            }
            catch (OperationCanceledException)
            {
                // ignored
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
                viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Properties.Resources.SetExportConfigurationSettings_Failed, Title, MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.UpdatingExportConfigurationSettingsFailed);
            }
        }

        /// <summary>
        /// All system alarm writes share one token source, whether they come from a flag,
        /// recipients or the notification toggle.
        /// </summary>
        private void ApplySystemAlarm(Telvonex.ClientCommunication.Servers.ServerId serverId, IEnumerable<RecipientModel> newRecipients, bool sendEmailNotification, bool isDeviceConnectionAlarmEnabled, bool isWindowsTimeServiceAlarmEnabled, bool isDiskFullAlarmEnabled)
        {
            CancellationTokenHandler.RenewCancellationTokenSource(ref applySystemAlarmCts);
            ApplySystemAlarmAsync(serverId, newRecipients, sendEmailNotification, isDeviceConnectionAlarmEnabled, isWindowsTimeServiceAlarmEnabled,isDiskFullAlarmEnabled, applySystemAlarmCts.Token).CrashOnFaulted();
        }

        private void ApplyDebugLogging(Telvonex.ClientCommunication.Servers.ServerId serverId, bool enableDebugLogs)
        {
            CancellationTokenHandler.RenewCancellationTokenSource(ref applyDebugLoggingCts);
            ApplyDebugLoggingAsync(serverId, enableDebugLogs, applyDebugLoggingCts.Token).CrashOnFaulted();
        }

        /// <summary>
        /// The info log line is written before the delay, so each toggle logs even when its write
        /// is then cancelled.
        /// </summary>
        private async Task ApplyDebugLoggingAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, bool enableDebugLogs, CancellationToken ct)
        {
            Log.Info("ControlEvent - Checkbox Enable server side debug logging checked/unchecked");

            try
            {
                await Task.Delay(ApplySettingDelay, ct);
                var settings = new DebugLogSettingsUpdateDto(enableDebugLogs, serverId);
                await debugLogSettingsFacade.SetDebugLogSettingsAsync(settings, ct);
            }
            catch (OperationCanceledException)
            {
                // ignored
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
                viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Properties.Resources.ServerConfigurationViewModel_EnableDebugLogsFailed, Title, MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.UpdatingDebugLogSettingFailed);
            }
        }

        private async Task ApplySystemAlarmAsync(Telvonex.ClientCommunication.Servers.ServerId serverId, IEnumerable<RecipientModel> newRecipients, bool sendEmailNotification, bool isDeviceConnectionAlarmEnabled, bool isWindowsTimeServiceAlarmEnabled, bool isDiskFullAlarmEnabled, CancellationToken ct)
        {
            Log.Info("ControlEvent - Button OK clicked");
            // Recipients are turned into DTOs before the delay, so the write holds the list as it
            // was when the change was made.
            var recipients = newRecipients.Select(DtoModelConverter.ConvertToRecipientDto).ToList();

            try
            {
                await Task.Delay(ApplySettingDelay, ct);
                // Every write sends the full set, recipients together with all four flags.
                var alarmSettings = new SystemAlarmNotificationDto(recipients, sendEmailNotification, isDeviceConnectionAlarmEnabled, isWindowsTimeServiceAlarmEnabled, isDiskFullAlarmEnabled);
                await alarmFacade.SetSystemAlarmNotificationAsync(serverId, alarmSettings, ct);
            }
            catch (OperationCanceledException)
            {
                // ignore cancellation
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
                viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Properties.Resources.SetSystemAlarmNotification_Failed, Title, MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.UpdatingSystemAlarmNotificationFailed);
            }
        }

        /// <summary>
        /// Asks the user for a test recipient, subject and text, then has the selected server send
        /// the test mail through its configured accounts.
        /// </summary>
        private async Task TestAllSmtpServersAsync()
        {
            Log.Info("ControlEvent - Test SMTP servers");

            var dialog = new TestSmtpServersDialog
            {
                Owner = View.FindOwner() ?? System.Windows.Application.Current.MainWindow,
                Recipient = new RecipientDto(null, null, RecipientTypeDto.To, generalUserSettings.SmtpTestMailAddress),
                Subject = Properties.Resources.SmtpTestSubject,
                Message = Properties.Resources.SmtpTestMessage
            };

            // Closing the dialog without confirming stops the test before anything is sent.
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            // The progress service runs the test with its own token and shows the error message
            // set on the model for any exception.
            var mailServers = await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
            {
                model.Title = Properties.Resources.SmtpServers_Title;
                model.Message = Properties.Resources.SmtpServers_Test;
                model.AddErrorMessage<Exception>(Properties.Resources.SmtpServers_Failed_Test);
                return await mailFacade.TestMailAccountsAsync(ServerSelectionViewModel.SelectedServerId, dialog.Recipient, dialog.Subject, dialog.Message, ct);
            }, UserInteractionTelemetryResources.SendingTestMailUsingSmtpServers);

            // The result dialog is shown only when the progress call returns a list.
            if (mailServers != null)
            {
                TestSmtpResultDialog.Show(dialog.Owner, mailServers);
            }
        }

        private void EditSmtpServer()
        {
            Log.Info("ControlEvent - Editing SMTP server");

            // The dialog edits a clone, so cancelling it leaves the listed server untouched.
            var viewModel = smtpServerDialogViewModelProvider(false, (SmtpServerModel)SelectedSmtpServer.Clone());

            var result = viewService.ShowDialog<SmtpServerDialog>(this, viewModel);

            if (!result.GetValueOrDefault())
            {
                return;
            }

            // On OK the old object is swapped for the edited one, and the edited one is selected
            // before the write so the selection can be restored by rank.
            SmtpServers.Servers.Remove(SelectedSmtpServer);
            SmtpServers.Servers.Add(viewModel.Server);

            SelectedSmtpServer = viewModel.Server;
            IsEnabled = false;
            ApplySmtpServers(ServerSelectionViewModel.SelectedServerId, SmtpServers);
        }

        /// <summary>
        /// After confirmation, removes the selected server, closes the gap in ranks and writes the
        /// list.
        /// </summary>
        private void RemoveSmtpServer()
        {
            Log.Info("ControlEvent - Remove SMTP server");
            var result = viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Properties.Resources.SmtpServers_ConfirmDelete, Title, MessageBoxButton.YesNo, MessageBoxImage.Warning, UserInteractionTelemetryResources.RemoveSmtpServer);

            if (result != MessageBoxResult.Yes)
            {
                return;
            }
            
            // The selection is cleared before removal, because the rank loop below needs the
            // removed item but no longer as the selection.
            var deleted = SelectedSmtpServer;
            SelectedSmtpServer = null;
            SmtpServers.Servers.Remove(deleted);
            // Closes the gap in ranks; with ranks 1 to 4, removing rank 2 turns 3 into 2 and 4
            // into 3.
            foreach (var smtpServerModel in SmtpServers.Servers)
            {
                if (smtpServerModel.Rank > deleted.Rank)
                {
                    smtpServerModel.Rank--;
                }
            }
            // The page stays disabled until ApplySmtpServersAsync finishes.
            IsEnabled = false;
            ApplySmtpServers(ServerSelectionViewModel.SelectedServerId, SmtpServers);
            CommandManager.InvalidateRequerySuggested();
        }

        private void AddSmtpServer()
        {
            Log.Info("ControlEvent - Adding SMTP server");
            // The new server goes at the end of the ranking; with three servers it gets rank 4,
            // and port 587 with TLS on is the preset.
            var viewModel = smtpServerDialogViewModelProvider(true, new SmtpServerModel { Rank = SmtpServers.Servers.Count() + 1, Port = 587, IsUsingTls = true });

            var result = viewService.ShowDialog<SmtpServerDialog>(this, viewModel);

            if (!result.GetValueOrDefault())
            {
                return;
            }
            SmtpServers.Servers.Add(viewModel.Server);

            SelectedSmtpServer = viewModel.Server;
            IsEnabled = false;
            ApplySmtpServers(ServerSelectionViewModel.SelectedServerId, SmtpServers);
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Swaps the selected server with the one ranked just below it; with ranks 1, 2 and 3 and
        /// rank 1 selected, rank 2 becomes 1 and the selection becomes 2.
        /// </summary>
        private void DecreaseSmtpServerRank()
        {
            Log.Info("ControlEvent - Decrease rank of SMTP server");
            foreach (var smtpServerModel in SmtpServers.Servers)
            {
                // The break ends the loop right after one swap, so the changed ranks cannot match
                // again later in the same loop.
                if (smtpServerModel.Rank == SelectedSmtpServer.Rank + 1)
                {
                    smtpServerModel.Rank--;
                    SelectedSmtpServer.Rank++;
                    break;
                }
            }
            ApplySmtpServers(ServerSelectionViewModel.SelectedServerId, SmtpServers, true);
        }

        /// <summary>
        /// Mirror of DecreaseSmtpServerRank; with rank 3 selected, it takes rank 2 and the old rank
        /// 2 becomes 3.
        /// </summary>
        private void IncreaseSmtpServerRank()
        {
            Log.Info("ControlEvent - Increase rank of SMTP server");
            foreach (var smtpServerModel in SmtpServers.Servers)
            {
                if (smtpServerModel.Rank == SelectedSmtpServer.Rank - 1)
                {
                    SelectedSmtpServer.Rank--;
                    smtpServerModel.Rank++;
                    break;
                }
            }
            ApplySmtpServers(ServerSelectionViewModel.SelectedServerId, SmtpServers, true);
        }

        /// <summary>
        /// After confirmation, removes the selected recipient and writes the new list together with
        /// the current flags.
        /// </summary>
        private void RemoveRecipient()
        {
            var result = viewService.ShowMessageBoxWithTelemetry(
                System.Windows.Application.Current.MainWindow,
                Properties.Resources.SystemAlarmRecipient_Delete_Confirm,
                Title,
                MessageBoxButton.YesNo,
                MessageBoxImage.Warning,
                UserInteractionTelemetryResources.RemoveSelectedSystemAlarmRecipient);
            if (result != MessageBoxResult.Yes)
            {
                return;
            }

            // The write gets a snapshot of the list without the removed recipient.
            Recipients.Remove(SelectedRecipient);
            ApplySystemAlarm(ServerSelectionViewModel.SelectedServerId, Recipients.ToList(), SendEmailNotification, IsDeviceConnectionAlarmEnabled, IsWindowsTimeServiceAlarmEnabled,IsDiskFullAlarmEnabled);
            // Selects the first remaining recipient, or none when the list is now empty; the
            // setter also ends edit mode.
            SelectedRecipient = Recipients.FirstOrDefault();
        }

        /// <summary>
        /// Copies the selected recipient into the entry fields; the changes are stored only by
        /// SaveRecipient.
        /// </summary>
        private void EditRecipient()
        {
            RecipientAddress = SelectedRecipient.Address;
            SelectedType = SelectedRecipient.RecipientType;
            IsEditingRecipient = true;
        }

        /// <summary>
        /// Adds a recipient, or changes the selected one in edit mode, checks the list and then
        /// writes all alarm settings.
        /// </summary>
        private void SaveRecipient()
        {
            // Checked first, because the address validator allows an empty string.
            if (string.IsNullOrEmpty(RecipientAddress))
            {
                viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Properties.Resources.Cannot_Add_Empty_Email, Properties.Resources.Alarm_SystemAlarm_Title, MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.PleaseEnterAValidAddress);
                return;
            }
            // In edit mode, validation happens before the selected recipient is changed, so a
            // failed check leaves it unchanged.
            if (IsEditingRecipient)
            {
                if (!Validate())
                {
                    return;
                }
                IsEditingRecipient = false;
                SelectedRecipient.Address = RecipientAddress;
                SelectedRecipient.RecipientType = SelectedType;
            }
            else
            {
                // A new recipient has no ids and ServerId.Empty; it gets real values only after
                // the server has stored it.
                var newRecipient = new RecipientModel(null, null, Telvonex.ClientCommunication.Servers.ServerId.Empty,
                    SelectedType, RecipientAddress);
                Recipients.Add(newRecipient);
                // The list rule can only judge the list with the new entry in it, so the entry is
                // added first and taken out again if validation fails.
                if (!Validate())
                {
                    Recipients.Remove(newRecipient);
                    return;
                }

                SelectedRecipient = newRecipient;
            }

            // The field is cleared only after a successful add or change; on a failed check it
            // keeps the text for correcting.
            RecipientAddress = string.Empty;
            ApplySystemAlarm(ServerSelectionViewModel.SelectedServerId, Recipients.ToList(), SendEmailNotification, IsDeviceConnectionAlarmEnabled, IsWindowsTimeServiceAlarmEnabled, IsDiskFullAlarmEnabled);
        }

        /// <summary>
        /// Every change of server reloads the page, and UpdateValues renews the load token for the
        /// new server.
        /// </summary>
        private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            UpdateValues();
        }

        /// <summary>
        /// Reloads only on the change to Connected; any other state disables the page without
        /// reloading.
        /// </summary>
        private void OnSelectedServerConnectionStatusChanged(object sender, Telvonex.ClientCommunication.Servers.ServerConnectionStateChangedEventArgs e)
        {
            if (e.NewConnectionState == Telvonex.ClientCommunication.Servers.ServerConnectionState.Connected)
            {
                UpdateValues();
            }
            else
            {
                IsEnabled = false;
            }
        }
    }
}
