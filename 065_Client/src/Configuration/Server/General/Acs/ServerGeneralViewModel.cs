/*
 * Backs the server settings page: it loads the selected server's log retention, external-data
 * retention, SMTP accounts, system alarm recipients, time, debug-logging and hostname settings
 * through separate facades, and writes each change back. A reload runs every fetch in parallel
 * under IsLoading, so property setters that would otherwise push a value to the server only store
 * the server's own values while they arrive. Outside loading, each toggle or edit starts its own
 * apply call. Most of these wait one second on a per-setting cancellation source before sending.
 * On failure they log, show a warning and, for the two retention values, restore the last known
 * value. Server selection and connection-state events are subscribed in OnLoaded and removed in
 * OnUnloaded, and they either trigger a reload or disable the page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Concurrency;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using Client.Application.Settings;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.UI.UserAssistance;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Application.Smtp;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using WindowsClientApi.Common.AlarmHandling;
using WindowsClientApi.Common.LogHandling;
using WindowsClientApi.Common.Mail;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.ServerSettings;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.Services.DebugLogging;
using WindowsClientApi.Video.ExternalData;

namespace Client.Configuration.Server.General.Acs
{
    using Application = System.Windows.Application;

    /// <summary>
    /// Overrides the base item's title, tool tip, sort order, help and telemetry members. All other
    /// state is per server and is reloaded whenever the selected server changes or its connection
    /// state becomes Idle.
    /// </summary>
    public class ServerGeneralViewModel : ServerConfigurationItemBase
    {
        /// <summary>
        /// Milliseconds each delayed apply waits before contacting the server, so a change is sent
        /// one second after it was made at the earliest.
        /// </summary>
        private const int ApplySettingDelay = 1000;

        private readonly IAlarmFacade alarmFacade;
        private readonly IDebugLogSettingsFacade debugLogSettingsFacade;
        private readonly IProgressService progressService;
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly IDispatcherService dispatcherService;
        private readonly IMailFacade mailFacade;
        private readonly IViewService viewService;
        private readonly ILogSettingsFacade logSettingsFacade;
        private readonly IDeviceCommunicationSettingsFacade deviceCommunicationSettingsFacade;
        private readonly IExternalDataSettingsFacade externalDataSettingsFacade;
        private readonly ITimeConfigurationFacade timeConfigurationFacade;

        /// <summary>
        /// One cancellation source per kind of request. Because they are separate fields, renewing
        /// or cancelling the log apply does not touch a pending SMTP or alarm apply. loadCts
        /// belongs to the parallel reload.
        /// </summary>
        private CancellationTokenSource loadCts;
        private CancellationTokenSource applyLogCts;
        private CancellationTokenSource applyExternalDataCts;
        private CancellationTokenSource applySmtpCts;
        private CancellationTokenSource applySystemAlarmCts;
        private CancellationTokenSource applyNtpConfigurationCts;
        private CancellationTokenSource applyDebugLoggingCts;
        private CancellationTokenSource applyEnforceHostnamesCts;
        /// <summary>
        /// The two Original fields hold the last value read from or accepted by the server, and are
        /// used to roll the bound property back when a set call fails. logSettingIsChanged is
        /// raised by the DaysToKeepLogs setter and lets ApplyLogSettings skip the request when
        /// nothing was edited.
        /// </summary>
        private uint daysToKeepLogsOriginal;
        private bool logSettingIsChanged;
        private uint externalDataRetentionTimeOriginal;

        /// <summary>
        /// The three providers are called once, here, with the server selected at construction
        /// time. The child view models they return are reused, and UpdateValuesAsync hands them the
        /// current server id on every reload. The can-execute lambdas read live state, which is why
        /// methods that change that state call CommandManager.InvalidateRequerySuggested.
        /// </summary>
        public ServerGeneralViewModel(
            IAlarmFacade alarmFacade,
            IProgressService progressService,
            IGeneralUserSettings generalUserSettings,
            IDispatcherService dispatcherService,
            IMailFacade mailFacade,
            IViewService viewService,
            IConfigServerSelectionControlViewModel serverSelectionControlViewModel,
            ILogSettingsFacade logSettingsFacade,
            IExternalDataSettingsFacade externalDataSettingsFacade,
            ITimeConfigurationFacade timeConfigurationFacade,
            Func<ServerId, AdvancedServerSettingsControlViewModel> advancedServerSettingsControlViewModelProvider,
            IDebugLogSettingsFacade debugLogSettingsFacade,
            IDeviceCommunicationSettingsFacade deviceCommunicationSettingsFacade,
            Func<ServerId, ServerLanguageViewModel> serverLanguageViewModelProvider,
            Func<ServerId, ServerTelemetryViewModel> serverTelemetryViewModelProvider)
        {
            this.alarmFacade = alarmFacade;
            this.progressService = progressService;
            this.generalUserSettings = generalUserSettings;
            this.dispatcherService = dispatcherService;
            this.mailFacade = mailFacade;
            this.viewService = viewService;
            this.logSettingsFacade = logSettingsFacade;
            this.externalDataSettingsFacade = externalDataSettingsFacade;
            this.timeConfigurationFacade = timeConfigurationFacade;
            this.debugLogSettingsFacade = debugLogSettingsFacade;
            this.deviceCommunicationSettingsFacade = deviceCommunicationSettingsFacade;

            ServerSelectionViewModel = serverSelectionControlViewModel;
            ServerSelectionViewModel.HasPermission = HasAccess;

            SmtpServers = new SmtpServersModel();

            // Offers To, Cc and Bcc and preselects the first, To, so a new recipient has a type
            // even if the user never touches the selector.
            TypeList = new List<RecipientTypeDto>
            {
                RecipientTypeDto.To,
                RecipientTypeDto.Cc,
                RecipientTypeDto.Bcc
            };
            SelectedType = TypeList.FirstOrDefault();

            Recipients = new ConcurrentObservableCollection<RecipientModel>();

            AdvancedServerSettingsControlViewModel = advancedServerSettingsControlViewModelProvider(ServerSelectionViewModel.SelectedServerId);
            ServerLanguageViewModel = serverLanguageViewModelProvider(ServerSelectionViewModel.SelectedServerId);
            ServerTelemetryViewModel = serverTelemetryViewModelProvider(ServerSelectionViewModel.SelectedServerId);

            // Ranks run from 1 to the number of servers. With three servers, rank 1 cannot move up
            // and rank 3 cannot move down. A null SelectedServer makes the lifted comparison
            // false, which disables both commands.
            IncreaseRankCommand = new RelayCommand(IncreaseRank,
                () => SelectedServer?.Rank > 1);
            DecreaseRankCommand = new RelayCommand(DecreaseRank,
                () => SelectedServer?.Rank < SmtpServers.Servers.Count);
            AddSmtpServerCommand = new RelayCommand(AddSmtpServer);
            RemoveSmtpServerCommand = new RelayCommand(RemoveSmtpServer,
                () => SelectedServer != null);
            EditSmtpServerCommand = new RelayCommand(EditSmtpServer,
                () => SelectedServer != null);
            TestAllCommand = new RelayCommandAsync(TestAllSmtpServersAsync,
                () => SmtpServers.Servers.Count > 0);
            // Adding, editing and removing recipients is only possible while email notification is
            // switched on; edit and remove also need a selected row.
            SaveRecipientCommand = new RelayCommand(SaveRecipient,
                () => SendEmailNotification);
            EditRecipientCommand = new RelayCommand(EditRecipient,
                () => SendEmailNotification && SelectedRecipient != null);
            RemoveRecipientCommand = new RelayCommand(RemoveRecipient,
                () => SendEmailNotification && SelectedRecipient != null);

            RemoveRecipientsSelectionCommand = new RelayCommand(() => { SelectedRecipient = null; },
                () => SelectedRecipient != null);
            RemoveSmtpServersSelectionCommand = new RelayCommand(() => { SelectedServer = null; },
                () => SelectedServer != null);
            // Both apply commands are disabled during a reload, so they cannot fire while the
            // server's values are still being written into the properties.
            ApplyLogSettingsCommand = new RelayCommand(ApplyLogSettings,
                () => !IsLoading);
            ApplyExternalDataSettingsCommand = new RelayCommand(ApplyExternalDataSettings,
                () => !IsLoading);

            // The address rule accepts an empty string because SaveRecipient clears
            // RecipientAddress after each save. The list rule validates the Recipients collection
            // itself, which is why SaveRecipient adds a new recipient before calling Validate.
            RegisterValidators(() => RecipientAddress, new EmailValidationRule { IsAllowEmptyString = true });
            RegisterValidators(() => Recipients, new RecipientListValidationRule());
        }

        public override string HelpTopic => "t10128939";

        public override string AutomationId
            => "server_general_config_item";

        public override string TelemetryName => UserInteractionTelemetryResources.ServerSettings;

        public override string Title => Client.Properties.Resources.Settings;

        public override string ToolTip
            => Client.Properties.Resources.Configuration_ServerGeneral_ToolTip;

        public override ConfigureItemSortOrder Order => ConfigureItemSortOrder.ServerGeneral;

        /// <summary>
        /// Static section titles, also returned by GetFilterableObjects alongside Title and
        /// ToolTip.
        /// </summary>
        public static string LogTitle
            => Client.Properties.Resources.ServerConfigurationViewModel_LogTitle;

        public static string ExternalDataTitle
            => Client.Properties.Resources.ServerConfigurationViewModel_ExternalDataTitle;

        public static string SmtpTitle
            => Client.Properties.Resources.ServerConfigurationViewModel_SmtpTitle;

        public static string SystemAlarmTitle
            => Client.Properties.Resources.ServerConfigurationViewModel_SystemAlarmTitle;

        public AdvancedServerSettingsControlViewModel AdvancedServerSettingsControlViewModel { get; }

        public ServerLanguageViewModel ServerLanguageViewModel { get; }

        public ServerTelemetryViewModel ServerTelemetryViewModel { get; }

        public ICommand IncreaseRankCommand { get; }

        public ICommand DecreaseRankCommand { get; }

        public ICommand TestAllCommand { get; }

        public ICommand AddSmtpServerCommand { get; }

        public ICommand EditSmtpServerCommand { get; }

        public ICommand RemoveSmtpServerCommand { get; }

        public ICommand SaveRecipientCommand { get; }

        public ICommand EditRecipientCommand { get; }

        public ICommand RemoveRecipientCommand { get; }

        public ICommand RemoveRecipientsSelectionCommand { get; }

        public ICommand RemoveSmtpServersSelectionCommand { get; }

        public ICommand ApplyLogSettingsCommand { get; }

        public ICommand ApplyExternalDataSettingsCommand { get; }

        public IConfigServerSelectionControlViewModel ServerSelectionViewModel
        {
            get { return Get<IConfigServerSelectionControlViewModel>(); }
            private set { Set(value); }
        }

        public bool IsEnabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsLoading
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// True only when SmtpServers is set and holds at least one server. Since the value is
        /// computed, the SmtpServers setter and ApplySmtpServers raise its change notification
        /// themselves.
        /// </summary>
        public bool HasSmtpServers => SmtpServers?.Servers.Any() == true;

        public SmtpServersModel SmtpServers
        {
            get { return Get<SmtpServersModel>(); }
            set
            {
                Set(value);
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasSmtpServers)));
            }
        }

        public SmtpServerModel SelectedServer
        {
            get { return Get<SmtpServerModel>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Outside loading, switching notification off is sent straight away, while switching it on
        /// is sent only if Validate succeeds. In both cases a snapshot of the current recipients
        /// travels with the flag. While IsLoading is true the value is only stored.
        /// </summary>
        public bool SendEmailNotification
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                if (!IsLoading)
                {
                    if (value == false || Validate())
                    {
                        ApplySystemAlarm(ServerSelectionViewModel.SelectedServerId, Recipients.ToList(), value);
                    }
                }
            }
        }

        /// <summary>
        /// While loading, the server's value is only stored; after that, every change starts a
        /// delayed NTP configuration apply for the currently selected server.
        /// </summary>
        public bool UseAsNtpServer
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                if (!IsLoading)
                {
                    ApplyNtpConfigurationSettings(ServerSelectionViewModel.SelectedServerId, value);
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as UseAsNtpServer: the IsLoading check keeps the value read by
        /// UpdateIsEnforceHostnamesEnabledAsync from being written straight back.
        /// </summary>
        public bool IsEnforceHostnamesEnabled
        {
            get => Get<bool>();
            set
            {
                Set(value);
                if (!IsLoading)
                    ApplyEnforceHostnames(ServerSelectionViewModel.SelectedServerId, value);
            }
        }

        /// <summary>
        /// Changes made by the user start a delayed debug-log apply; the value assigned by
        /// UpdateDebugLogSettingsAsync during loading does not.
        /// </summary>
        public bool EnableVerboseDebugLogs
        {
            get => Get<bool>();
            set
            {
                Set(value);
                if (!IsLoading)
                    ApplyDebugLogging(ServerSelectionViewModel.SelectedServerId, value);
            }
        }
        /// <summary>
        /// Loaded from the server with the debug-log settings but never sent back by this class.
        /// </summary>
        public bool IsUsingCustomDebugLogConfigurationFile
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Switching edit mode changes the save button's caption, so the computed
        /// SaveRecipientButtonName is announced as changed here.
        /// </summary>
        public bool IsEditingRecipient
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(SaveRecipientButtonName)));
            }
        }

        public string SaveRecipientButtonName
        {
            get => IsEditingRecipient ? Client.Properties.Resources.ServerConfigurationViewModel_AddButtonName_Change : Client.Properties.Resources.Add;
        }

        public IConcurrentObservableCollection<RecipientModel> Recipients
        {
            get { return Get<IConcurrentObservableCollection<RecipientModel>>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Choosing any recipient, or clearing the selection, leaves edit mode first. The caption
        /// therefore reverts, and SaveRecipient adds a new entry instead of overwriting the newly
        /// selected one.
        /// </summary>
        public RecipientModel SelectedRecipient
        {
            get { return Get<RecipientModel>(); }
            set
            {
                IsEditingRecipient = false;
                Set(value);
            }
        }

        public IEnumerable<RecipientTypeDto> TypeList
        {
            get { return Get<IEnumerable<RecipientTypeDto>>(); }
            set { Set(value); }
        }

        public RecipientTypeDto SelectedType
        {
            get { return Get<RecipientTypeDto>(); }
            set { Set(value); }
        }

        public string RecipientAddress
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Every write through this setter marks the log setting as changed, including the write
        /// made while loading. UpdateLogSettingsAsync clears the flag again after its own write.
        /// </summary>
        public uint DaysToKeepLogs
        {
            get { return Get<uint>(); }
            set
            {
                Set(value);
                logSettingIsChanged = true;
            }
        }

        /// <summary>
        /// There is no change flag here, unlike DaysToKeepLogs, so ApplyExternalDataSettings sends
        /// the value every time it runs.
        /// </summary>
        public uint ExternalDataRetentionTime
        {
            get { return Get<uint>(); }
            set { Set(value); }
        }

        /// <summary>
        /// The subscriptions made here are removed in OnUnloaded; the initial UpdateValues loads
        /// whichever server is selected when the page appears.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();
            ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;
            ServerSelectionViewModel.SelectedServerConnectionStateChanged += OnSelectedServerConnectionStatusChanged;

            UpdateValues();
        }

        /// <summary>
        /// Cancels a reload that is still running and releases the apply cancellation sources. Each
        /// Apply method calls RenewCancellationTokenSource on its field before reading Token, so a
        /// later apply starts from the helper's renewed source.
        /// </summary>
        public override void OnUnloaded()
        {
            base.OnUnloaded();

            ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;
            ServerSelectionViewModel.SelectedServerConnectionStateChanged -= OnSelectedServerConnectionStatusChanged;
            CancelRequest(ref loadCts);
            DisposeCancellationTokenSource(ref applyLogCts);
            DisposeCancellationTokenSource(ref applyExternalDataCts);
            DisposeCancellationTokenSource(ref applySmtpCts);
            DisposeCancellationTokenSource(ref applySystemAlarmCts);
            DisposeCancellationTokenSource(ref applyNtpConfigurationCts);
            DisposeCancellationTokenSource(ref applyDebugLoggingCts);
        }

        /// <summary>
        /// Returns the texts this item offers for filtering: title, tool tip, group and the four
        /// section titles.
        /// </summary>
        public override object[] GetFilterableObjects()
        {
            return new object[]
            {
                Title, ToolTip, Group, SmtpTitle, LogTitle, ExternalDataTitle, SystemAlarmTitle
            };
        }

        /// <summary>
        /// Renews loadCts and starts the reload with its token; the returned task is passed to
        /// FailOnFaulted instead of being awaited.
        /// </summary>
        private void UpdateValues()
        {
            RenewCancellationTokenSource(ref loadCts);

            UpdateValuesAsync(ServerSelectionViewModel.SelectedServerId, loadCts.Token).FailOnFaulted();
        }

        /// <summary>
        /// Re-enables the page, then reads every settings group of serverId in parallel. IsLoading
        /// stays true until Task.WhenAll finishes, and WhenAll waits for all tasks even when one
        /// fails, so each setter that would call the server sees IsLoading and only stores.
        /// Cancellation is swallowed; any other non-fatal failure disables the page, warns the user
        /// and logs.
        /// </summary>
        private async Task UpdateValuesAsync(ServerId serverId, CancellationToken ct)
        {
            IsEnabled = true;
            try
            {
                IsLoading = true;

                // Each call starts its request as the list is built, so all ten requests are in
                // flight before the single await.
                var updateTasks = new List<Task>
                {
                    UpdateLogSettingsAsync(serverId, ct),
                    UpdateExternalDataSettingsAsync(serverId, ct),
                    AdvancedServerSettingsControlViewModel.UpdateAdvancedServerSettingsAsync(serverId, ct),
                    UpdateSmtpAsync(serverId, ct),
                    UpdateSystemAlarmAsync(serverId, ct),
                    UpdateNtpConfigurationAsync(serverId, ct),
                    UpdateDebugLogSettingsAsync(serverId, ct),
                    UpdateIsEnforceHostnamesEnabledAsync(serverId, ct),
                    ServerLanguageViewModel.UpdateServerLanguageSettingsAsync(serverId, ct),
                    ServerTelemetryViewModel.LoadServerTelemetrySettingsAsync(serverId, ct)
                };

                await Task.WhenAll(updateTasks);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                IsEnabled = false;
                viewService.ShowMessageBoxWithTelemetry(Application.Current.MainWindow, Client.Properties.Resources.ServerConfigurationViewModel_Get_Failed, Title,
                    MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.FailedToFetchServerConfiguration);
                Log.Warn(ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Assigned while IsLoading is true, so the setter keeps the value and does not echo it to
        /// the server.
        /// </summary>
        private async Task UpdateIsEnforceHostnamesEnabledAsync(ServerId serverId, CancellationToken ct)
        {
            IsEnforceHostnamesEnabled = await deviceCommunicationSettingsFacade.GetIsEnforceHostnamesEnabledAsync(serverId, ct);
        }

        /// <summary>
        /// Only the IsDeviceNtpConfigurationEnabled flag of the DTO is used. Requerying commands
        /// afterwards lets bound buttons update without waiting for further user input.
        /// </summary>
        private async Task UpdateNtpConfigurationAsync(ServerId serverId, CancellationToken ct)
        {
            var timeConfigurationDto = await timeConfigurationFacade.GetTimeConfigurationSettingsAsync(serverId, ct);
            UseAsNtpServer = timeConfigurationDto.IsDeviceNtpConfigurationEnabled;
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Clears the list and the selection before filling them, so recipients of a previously
        /// selected server never remain. A null Recipients list from the server leaves the list
        /// empty. SendEmailNotification is set last; because IsLoading is true, its setter neither
        /// validates nor sends.
        /// </summary>
        private async Task UpdateSystemAlarmAsync(ServerId serverId, CancellationToken ct)
        {
            SystemAlarmNotificationDto systemAlarmNotificationDto = await alarmFacade.GetSystemAlarmNotificationAsync(serverId, ct);

            Recipients.Clear();
            SelectedRecipient = null;
            if (systemAlarmNotificationDto.Recipients != null)
            {
                Recipients.AddRange(systemAlarmNotificationDto.Recipients.Select(DtoModelConverter.ConvertToRecipientModel));
            }
            SendEmailNotification = systemAlarmNotificationDto.SendEmailNotification;
            CommandManager.InvalidateRequerySuggested();
        }

        private async Task UpdateDebugLogSettingsAsync(ServerId serverId, CancellationToken ct)
        {
            var debugLogSettings = await debugLogSettingsFacade.GetDebugLogSettingsAsync(serverId, ct);
            EnableVerboseDebugLogs = debugLogSettings.EnableDebugLogs;
            IsUsingCustomDebugLogConfigurationFile = debugLogSettings.IsUsingCustomFile;
        }

        /// <summary>
        /// The new SmtpServers model is assigned on the UI thread at ContextIdle priority. It can
        /// therefore take effect after SelectedServer is cleared below, and after this task and the
        /// whole reload have finished.
        /// </summary>
        private async Task UpdateSmtpAsync(ServerId serverId, CancellationToken ct)
        {
            var mailAccounts = await mailFacade.GetMailAccountsAsync(serverId, ct);
            dispatcherService.DispatchOnUIThread(() => { SmtpServers = DtoDOConverter.ConvertToSmtpServersDO(mailAccounts); },
                DispatcherPriority.ContextIdle);
            SelectedServer = null;
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// A null settings object keeps the current DaysToKeepLogs. Assigning through the property
        /// raises logSettingIsChanged, so the flag is cleared afterwards, and the loaded value
        /// becomes the rollback point for a failed apply.
        /// </summary>
        private async Task UpdateLogSettingsAsync(ServerId serverId, CancellationToken ct)
        {
            var logSettings = await logSettingsFacade.GetLogSettingsAsync(serverId, ct);
            DaysToKeepLogs = (uint?) logSettings?.DaysToKeepLogs ?? DaysToKeepLogs;

            daysToKeepLogsOriginal = DaysToKeepLogs;
            logSettingIsChanged = false;
        }

        /// <summary>
        /// A null result keeps the current ExternalDataRetentionTime; either way the shown value
        /// becomes the rollback point used by ApplyExternalDataSettingsAsync.
        /// </summary>
        private async Task UpdateExternalDataSettingsAsync(ServerId serverId, CancellationToken ct)
        {
            var settings = await externalDataSettingsFacade.GetExternalDataSettingsAsync(serverId, ct);
            ExternalDataRetentionTime = settings?.RetentionTime ?? ExternalDataRetentionTime;

            externalDataRetentionTimeOriginal = ExternalDataRetentionTime;
        }

        /// <summary>
        /// Starts the write of the whole server list and raises HasSmtpServers at once, because
        /// callers change Servers in place without going through the SmtpServers setter. useDelay
        /// is true only for rank moves.
        /// </summary>
        private void ApplySmtpServers(ServerId serverId, SmtpServersModel smtpServersModel, bool useDelay = false)
        {
            RenewCancellationTokenSource(ref applySmtpCts);
            ApplySmtpServersAsync(serverId, smtpServersModel, useDelay, applySmtpCts.Token).FailOnFaulted();
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(HasSmtpServers)));
        }

        /// <summary>
        /// Sends the full list. If a response arrives while the same server is still selected,
        /// SmtpServers is replaced with the converted response. The previous selection is looked up
        /// again by rank, so a server selected at rank 2 stays selected as whatever holds rank 2 in
        /// the new list. IsEnabled is turned back on in every outcome, undoing the disable done by
        /// add, edit and remove.
        /// </summary>
        private async Task ApplySmtpServersAsync(ServerId serverId, SmtpServersModel smtpServersModel, bool useDelay,
            CancellationToken ct)
        {
            try
            {
                if (useDelay)
                {
                    await Task.Delay(ApplySettingDelay, ct);
                    ct.ThrowIfCancellationRequested();
                }

                MailAccountListDto response = await mailFacade.SetMailAccountsAsync(serverId,
                    DtoDOConverter.ConvertToSmtpServersDto(smtpServersModel), ct);

                if (response != null && ServerSelectionViewModel.SelectedServerId == serverId)
                {
                    var selected = SelectedServer;
                    SmtpServers = DtoDOConverter.ConvertToSmtpServersDO(response);
                    if (selected != null)
                    {
                        var newServer = SmtpServers.Servers.FirstOrDefault(s => s.Rank == selected.Rank);
                        SelectedServer = newServer;
                    }
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn(ex);
                viewService.ShowMessageBoxWithTelemetry(Application.Current.MainWindow, Client.Properties.Resources.SmtpServers_Failed_Set, Title,
                    MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.FailedToUpdateSmtpServers);
            }
            finally
            {
                IsEnabled = true;
            }
        }

        /// <summary>
        /// Does nothing unless DaysToKeepLogs was written since the last load. The flag is cleared
        /// before the request starts, so a second trigger without a new edit sends nothing.
        /// </summary>
        private void ApplyLogSettings()
        {
            if (!logSettingIsChanged)
            {
                return;
            }

            logSettingIsChanged = false;
            RenewCancellationTokenSource(ref applyLogCts);
            ApplyLogSettingsAsync(ServerSelectionViewModel.SelectedServerId, DaysToKeepLogs, applyLogCts.Token).FailOnFaulted();
        }

        /// <summary>
        /// After the delay, sends the value cast to int. If this server is still selected, the sent
        /// value is written back through the base Set by property name. This bypasses the
        /// DaysToKeepLogs setter, so logSettingIsChanged stays false, and the value becomes the new
        /// rollback point. On failure the property is reset to daysToKeepLogsOriginal, but only for
        /// the same server.
        /// </summary>
        private async Task ApplyLogSettingsAsync(ServerId serverId, uint daysToKeepLogs, CancellationToken ct)
        {
            try
            {
                // Delay for aggregating values while updating
                await Task.Delay(ApplySettingDelay, ct);
                // A cancellation during or right after the delay lands in the empty catch below,
                // so nothing is sent.
                ct.ThrowIfCancellationRequested();

                var settings = new WindowsClientApi.Common.LogHandling.Dtos.LogSettingsDto(serverId, (int)daysToKeepLogs);

                await logSettingsFacade.SetLogSettingsAsync(settings, ct);

                if (ServerSelectionViewModel.SelectedServerId == serverId)
                {
                    Set((uint)settings.DaysToKeepLogs, nameof(DaysToKeepLogs));
                    daysToKeepLogsOriginal = DaysToKeepLogs;
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn(ex);
                if (ServerSelectionViewModel.SelectedServerId == serverId)
                {
                    Set(daysToKeepLogsOriginal, nameof(DaysToKeepLogs));
                }
                viewService.ShowMessageBoxWithTelemetry(Application.Current.MainWindow, Client.Properties.Resources.DeleteLogInterval_Failed_Set, Title,
                    MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.FailedToSetNumberOfDaysToKeepLogs);
            }
        }

        /// <summary>
        /// Always sends, using the retention time at the moment the command runs.
        /// </summary>
        private void ApplyExternalDataSettings()
        {
            RenewCancellationTokenSource(ref applyExternalDataCts);
            ApplyExternalDataSettingsAsync(ServerSelectionViewModel.SelectedServerId, ExternalDataRetentionTime, applyExternalDataCts.Token).FailOnFaulted();
        }

        /// <summary>
        /// Works like ApplyLogSettingsAsync: a delayed send, then on success or failure the
        /// property is set by name only if serverId is still selected. A late result for an earlier
        /// server therefore never overwrites the page shown for the current one.
        /// </summary>
        private async Task ApplyExternalDataSettingsAsync(ServerId serverId, uint externalDataRetentionTime, CancellationToken ct)
        {
            try
            {
                // Delay for aggregating values while updating
                await Task.Delay(ApplySettingDelay, ct);
                ct.ThrowIfCancellationRequested();

                var settings = new WindowsClientApi.Video.ExternalData.ExternalDataSettingsDto(serverId, externalDataRetentionTime);

                await externalDataSettingsFacade.SetExternalDataSettingsAsync(settings, ct);

                if (ServerSelectionViewModel.SelectedServerId == serverId)
                {
                    Set(settings.RetentionTime, nameof(ExternalDataRetentionTime));
                    externalDataRetentionTimeOriginal = ExternalDataRetentionTime;
                }

            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn(ex);
                if (ServerSelectionViewModel.SelectedServerId == serverId)
                {
                    Set(externalDataRetentionTimeOriginal, "ExternalDataRetentionTime");
                }
                viewService.ShowMessageBoxWithTelemetry(Application.Current.MainWindow, Client.Properties.Resources.ServerConfigurationViewModel_SetExternalDataSettingsFailed, Title,
                    MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.FailedToSetNumberOfDaysToKeepExternalData);
            }
        }

        /// <summary>
        /// Renews the hostname source and starts the delayed send for the given server without
        /// awaiting it.
        /// </summary>
        private void ApplyEnforceHostnames(ServerId serverId, bool isEnforceHostnamesEnabled)
        {
            RenewCancellationTokenSource(ref applyEnforceHostnamesCts);
            ApplyEnforceHostnamesAsync(serverId, isEnforceHostnamesEnabled, applyEnforceHostnamesCts.Token).FailOnFaulted();
        }

        /// <summary>
        /// The server id is captured by the caller, so the request targets the server that was
        /// selected when the box was toggled, even if the selection changes during the delay.
        /// </summary>
        private async Task ApplyEnforceHostnamesAsync(ServerId serverId, bool isEnforceHostnamesEnabled, CancellationToken ct)
        {
            try
            {
                await Task.Delay(ApplySettingDelay, ct);
                ct.ThrowIfCancellationRequested();
                await deviceCommunicationSettingsFacade.SetIsEnforceHostnamesEnabledAsync(serverId, isEnforceHostnamesEnabled, ct);

            }
            catch (OperationCanceledException) { }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn(ex);
                viewService.ShowMessageBoxWithTelemetry(Application.Current.MainWindow, Client.Properties.Resources.SetEnforceHostname_Failed, Title,
                    MessageBoxButton.OK, MessageBoxImage.Warning, "Updating enforce hostname setting failed");
            }
        }
        /// <summary>
        /// Starts the delayed send of the NTP flag; the whole time configuration DTO is built from
        /// that single flag.
        /// </summary>
        private void ApplyNtpConfigurationSettings(ServerId serverId, bool isDeviceNtpConfigurationEnabled)
        {
            RenewCancellationTokenSource(ref applyNtpConfigurationCts);
            ApplyNtpConfigurationSettingsAsync(serverId, isDeviceNtpConfigurationEnabled, applyNtpConfigurationCts.Token).FailOnFaulted();
        }

        /// <summary>
        /// After the delay, a TimeConfigurationSettingsDto carrying the flag is sent; failures are
        /// logged and shown as a warning.
        /// </summary>
        private async Task ApplyNtpConfigurationSettingsAsync(ServerId serverId, bool isDeviceNtpConfigurationEnabled, CancellationToken ct)
        {
            try
            {
                await Task.Delay(ApplySettingDelay, ct);
                ct.ThrowIfCancellationRequested();

                await timeConfigurationFacade.SetTimeConfigurationSettingsAsync(serverId,
                    new TimeConfigurationSettingsDto(isDeviceNtpConfigurationEnabled));
            }
            catch (OperationCanceledException) { }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn(ex);
                viewService.ShowMessageBoxWithTelemetry(Application.Current.MainWindow, Client.Properties.Resources.SetTimeConfigurationSettings_Failed, Title,
                    MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.UpdatingTimeConfigurationSettingsFailed);
            }
        }

        /// <summary>
        /// newRecipients is enumerated in ApplySystemAlarmAsync before its first await. Callers
        /// pass Recipients.ToList() as a snapshot, so later edits to the list do not alter this
        /// request.
        /// </summary>
        private void ApplySystemAlarm(ServerId serverId, IEnumerable<RecipientModel> newRecipients, bool sendEmailNotification)
        {
            RenewCancellationTokenSource(ref applySystemAlarmCts);
            ApplySystemAlarmAsync(serverId, newRecipients, sendEmailNotification, applySystemAlarmCts.Token).FailOnFaulted();
        }

        /// <summary>
        /// Starts the delayed debug-log update for serverId without awaiting it.
        /// </summary>
        private void ApplyDebugLogging(ServerId serverId, bool enableDebugLogs)
        {
            RenewCancellationTokenSource(ref applyDebugLoggingCts);
            ApplyDebugLoggingAsync(serverId, enableDebugLogs, applyDebugLoggingCts.Token).FailOnFaulted();
        }

        /// <summary>
        /// The log line is written as soon as the method is called, even if the request is then
        /// cancelled during the delay.
        /// </summary>
        private async Task ApplyDebugLoggingAsync(ServerId serverId, bool enableDebugLogs, CancellationToken ct)
        {
            Log.Info("ControlEvent - Checkbox Enable server side debug logging checked/unchecked");
            try
            {
                await Task.Delay(ApplySettingDelay, ct);
                ct.ThrowIfCancellationRequested();
                var updateDebugLogSettings = new DebugLogSettingsUpdateDto(enableDebugLogs, serverId);
                await debugLogSettingsFacade.SetDebugLogSettingsAsync(updateDebugLogSettings, ct);
            }
            catch (OperationCanceledException) { }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn(ex);
                viewService.ShowMessageBoxWithTelemetry(Application.Current.MainWindow, Client.Properties.Resources.ServerConfigurationViewModel_EnableDebugLogsFailed, Title,
                    MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.UpdatingDebugLogSettingFailed);
            }
        }

        /// <summary>
        /// Recipients are converted to DTOs before the delay. After it, they are sent together with
        /// the notification flag in one SystemAlarmNotificationDto, so the server always receives
        /// the whole list rather than single changes.
        /// </summary>
        private async Task ApplySystemAlarmAsync(
            ServerId serverId, IEnumerable<RecipientModel> newRecipients,
            bool sendEmailNotification, CancellationToken ct)
        {
            Log.Info("ControlEvent - Button OK clicked");
            List<RecipientDto> recipients = newRecipients.Select(DtoModelConverter.ConvertToRecipientDto).ToList();
            try
            {
                await Task.Delay(ApplySettingDelay, ct);
                ct.ThrowIfCancellationRequested();

                await alarmFacade.SetSystemAlarmNotificationAsync(serverId, new SystemAlarmNotificationDto(recipients, sendEmailNotification), ct);

            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn(ex);
                viewService.ShowMessageBoxWithTelemetry(Application.Current.MainWindow, Client.Properties.Resources.SetSystemAlarmNotification_Failed, Title,
                    MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.UpdatingSystemAlarmNotificationFailed);
            }
        }

        /// <summary>
        /// Asks for recipient, subject and message in a dialog prefilled from the user's SMTP test
        /// address and resource texts; only an OK result starts the test. The test runs under the
        /// progress service with its token, against the server selected at that moment. A non-null
        /// result list is shown in TestSmtpResultDialog, owned by the same window.
        /// </summary>
        private async Task TestAllSmtpServersAsync()
        {
            Log.Info("ControlEvent - Test SMTP servers");
            var dialog = new TestSmtpServersDialog
            {
                Owner = View.FindOwner() ?? Application.Current.MainWindow,
                Recipient =
                    new RecipientDto(null, null, RecipientTypeDto.To, generalUserSettings.SmtpTestMailAddress),
                Subject = Client.Properties.Resources.SmtpTestSubject,
                Message = Client.Properties.Resources.SmtpTestMessage
            };

            // ShowDialog returns a nullable bool, so comparing with true treats both false and
            // null as cancelled.
            if (dialog.ShowDialog() == true)
            {
                var result = await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
                {
                    model.Title = Client.Properties.Resources.SmtpServers_Title;
                    model.Message = Client.Properties.Resources.SmtpServers_Test;
                    model.AddErrorMessage<Exception>(Client.Properties.Resources.SmtpServers_Failed_Test);

                    IList<MailAccountTestDto> progressResult =
                        await mailFacade.TestMailAccountsAsync(ServerSelectionViewModel.SelectedServerId,
                            dialog.Recipient, dialog.Subject, dialog.Message, ct);
                    return progressResult;
                }, UserInteractionTelemetryResources.SendingTestMailUsingSmtpServers);
                if (result != null)
                {
                    TestSmtpResultDialog.Show(dialog.Owner, result);
                }
            }
        }

        /// <summary>
        /// The dialog works on a clone, so cancelling leaves the selected server untouched. On OK
        /// the original is swapped for the edited copy, which keeps its rank. The page is then
        /// disabled and the full list is sent; ApplySmtpServersAsync re-enables the page.
        /// </summary>
        private void EditSmtpServer()
        {
            Log.Info("ControlEvent - Editing SMTP server");
            var dialog = new SmtpDialog
            {
                Owner = View.FindOwner() ?? Application.Current.MainWindow,
                Title = Client.Properties.Resources.SmtpDialog_Title_Edit,
                Server = (SmtpServerModel) SelectedServer.Clone()
            };
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            SmtpServers.Servers.Remove(SelectedServer);
            SmtpServers.Servers.Add(dialog.Server);
            SelectedServer = dialog.Server;
            IsEnabled = false;
            ApplySmtpServers(ServerSelectionViewModel.SelectedServerId, SmtpServers);
        }

        /// <summary>
        /// After confirmation, the selection is cleared before removal, and every server with a
        /// higher rank number moves up by one to keep ranks contiguous. Removing rank 2 of four
        /// turns ranks 3 and 4 into 2 and 3.
        /// </summary>
        private void RemoveSmtpServer()
        {
            Log.Info("ControlEvent - Remove SMTP server");
            if (viewService.ShowMessageBoxWithTelemetry(Application.Current.MainWindow,
                    Client.Properties.Resources.SmtpDialog_Delete_Confirm, Title, MessageBoxButton.YesNo,
                    MessageBoxImage.Warning, UserInteractionTelemetryResources.RemoveSelectedSmtpServer) != MessageBoxResult.Yes)
            {
                return;
            }
            SmtpServerModel selectedServer = SelectedServer;
            SelectedServer = null;
            SmtpServers.Servers.Remove(selectedServer);
            foreach (
                SmtpServerModel server in
                SmtpServers.Servers.Where(smtpServerModel => smtpServerModel.Rank > selectedServer.Rank))
            {
                server.Rank--;
            }
            IsEnabled = false;
            ApplySmtpServers(ServerSelectionViewModel.SelectedServerId, SmtpServers);
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// The new server starts on port 25 with rank Count + 1, so with two servers it gets rank 3
        /// at the end of the order. It is added and selected only if the dialog returns OK.
        /// </summary>
        private void AddSmtpServer()
        {
            Log.Info("ControlEvent - Adding SMTP server");
            var dialog = new SmtpDialog
            {
                Owner = View.FindOwner() ?? Application.Current.MainWindow,
                Title = Client.Properties.Resources.SmtpDialog_Title_Add,
                Server = new SmtpServerModel {Port = 25, Rank = SmtpServers.Servers.Count + 1}
            };
            if (dialog.ShowDialog() != true)
            {
                return;
            }
            SmtpServers.Servers.Add(dialog.Server);
            SelectedServer = dialog.Server;
            IsEnabled = false;
            ApplySmtpServers(ServerSelectionViewModel.SelectedServerId, SmtpServers);
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Swaps ranks with the next server: with the selected server at rank 2, the server at rank
        /// 3 becomes 2 and the selected one becomes 3. The break stops after the first match. If
        /// nothing matches, no rank changes, but the list is still sent after the one-second delay.
        /// </summary>
        private void DecreaseRank()
        {
            Log.Info("ControlEvent - Decrease rank of SMTP server");
            foreach (SmtpServerModel model in SmtpServers.Servers.Where(model => model.Rank == SelectedServer.Rank + 1))
            {
                model.Rank--;
                SelectedServer.Rank++;
                break;
            }

            ApplySmtpServers(ServerSelectionViewModel.SelectedServerId, SmtpServers, useDelay: true);
        }

        /// <summary>
        /// Mirrors DecreaseRank: a selected server at rank 3 becomes 2, and the one previously at
        /// rank 2 becomes 3.
        /// </summary>
        private void IncreaseRank()
        {
            Log.Info("ControlEvent - Increase rank of SMTP server");
            foreach (SmtpServerModel model in SmtpServers.Servers.Where(model => model.Rank == SelectedServer.Rank - 1))
            {
                SelectedServer.Rank--;
                model.Rank++;
                break;
            }

            ApplySmtpServers(ServerSelectionViewModel.SelectedServerId, SmtpServers, useDelay: true);
        }

        /// <summary>
        /// After confirmation, removes the recipient and sends a snapshot of the remaining list
        /// with the current flag. It then selects the first remaining recipient, or null when the
        /// list is empty.
        /// </summary>
        private void RemoveRecipient()
        {
            if (viewService.ShowMessageBoxWithTelemetry(Application.Current.MainWindow,
                    Client.Properties.Resources.SystemAlarmRecipient_Delete_Confirm, Title, MessageBoxButton.YesNo,
                    MessageBoxImage.Warning, UserInteractionTelemetryResources.RemoveSelectedSystemAlarmRecipient) != MessageBoxResult.Yes)
            {
                return;
            }

            Recipients.Remove(SelectedRecipient);
            ApplySystemAlarm(ServerSelectionViewModel.SelectedServerId, Recipients.ToList(), SendEmailNotification);
            SelectedRecipient = Recipients.FirstOrDefault();
        }

        /// <summary>
        /// Copies the selected recipient into the input fields and enters edit mode; the recipient
        /// itself changes only in SaveRecipient. Selecting any recipient before saving leaves edit
        /// mode.
        /// </summary>
        private void EditRecipient()
        {
            RecipientAddress = SelectedRecipient.Address;
            SelectedType = SelectedRecipient.RecipientType;
            IsEditingRecipient = true;
        }

        /// <summary>
        /// An empty address is refused with a message before any validation. In edit mode, the
        /// input is validated before the selected recipient is overwritten. A new recipient is
        /// added first, because the list rule validates Recipients, and removed again if validation
        /// fails. On success the address box is cleared and the whole list is sent.
        /// </summary>
        private void SaveRecipient()
        {
            if (string.IsNullOrEmpty(RecipientAddress))
            {
                viewService.ShowMessageBoxWithTelemetry(Application.Current.MainWindow,
                    Client.Properties.Resources.Cannot_Add_Empty_Email,
                    Client.Properties.Resources.Alarm_SystemAlarm_Title,
                    MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.PleaseEnterAValidAddress);
                return;
            }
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
                var newRecipient = new RecipientModel(default, default, ServerId.Empty, SelectedType, RecipientAddress);
                Recipients.Add(newRecipient);
                if (!Validate())
                {
                    Recipients.Remove(newRecipient);
                    return;
                }
                SelectedRecipient = newRecipient;
            }
            RecipientAddress = string.Empty;
            ApplySystemAlarm(ServerSelectionViewModel.SelectedServerId, Recipients.ToList(), SendEmailNotification);
        }

        /// <summary>
        /// Any change of the selected server reloads every section under a renewed loadCts.
        /// </summary>
        private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            UpdateValues();
        }

        /// <summary>
        /// These wrappers pass the field by reference to CancellationTokenHandler, so the helper
        /// can replace or clear the field itself.
        /// </summary>
        private static void CancelRequest(ref CancellationTokenSource cancellationTokenSource)
        {
            CancellationTokenHandler.CancelRequest(ref cancellationTokenSource);
        }
        private static void RenewCancellationTokenSource(ref CancellationTokenSource cancellationTokenSource)
        {
            CancellationTokenHandler.RenewCancellationTokenSource(ref cancellationTokenSource);
        }

        private static void DisposeCancellationTokenSource(ref CancellationTokenSource cancellationTokenSource)
        {
            CancellationTokenHandler.DisposeCancellationTokenSource(ref cancellationTokenSource);
        }

        /// <summary>
        /// Reloads when the selected server reports Idle; any other connection state disables the
        /// page until a later reload sets IsEnabled again.
        /// </summary>
        private void OnSelectedServerConnectionStatusChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            if (e.NewConnectionState == ServerConnectionState.Idle)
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
