/*
 * Lets a user view and edit the incident-report settings of the selected server: the storage
 * location (a server directory, or a network share with optional credentials), the media container
 * format, the digital signature and its password, the description template and the category list.
 * RefreshValues loads values from the server settings cache when the page loads, when the selected
 * server changes or reconnects, and when the cache is flushed for that server.
 * LocalIncidentReportSettings holds the last loaded or saved values. The apply commands compare
 * the current values against it to decide whether anything changed, and they update it after a
 * successful save. Location and description are saved behind a progress dialog, while category
 * edits are sent after a one-second delay that a newer edit cancels. Event handlers are attached
 * in OnLoaded and detached in OnUnloaded, which also cancels a pending category upload.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using CA.Core.FeatureToggling;
using Client.Application.LogOn.Services;
using Client.Common.Cache;
using Client.Common.Cache.Settings;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.SecurePassword;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.UI.Dialogs.Credentials;
using Client.Common.UI.ValidationRules;
using Client.Configuration.Cameras.Record.UI;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using Client.Recordings.Export;
using AcsCore.Export;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.Services.IncidentReport;

namespace Client.Configuration.Server.IncidentReport
{
    public class IncidentReportConfigurationViewModel : ServerConfigurationItemBase
    {
        public static readonly string ServerNameVariable = "$(ServerName)";
        public static readonly string UserNameVariable = "$(UserName)";
        public static readonly string CategoryNameVariable = "$(Category)";

        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly IServerSettingsCacheService settingsCacheService;
        private readonly IIncidentReportFacade incidentReportFacade;
        private readonly IServerInformationService serverInformationService;
        private readonly IDispatcherService dispatcherService;
        private readonly ILogOnService logOnService;

        /// <summary>
        /// Token source of the pending delayed category upload. It is replaced on each category
        /// edit and cancelled on unload.
        /// </summary>
        private CancellationTokenSource applyCategoriesCts;
        private CancellationTokenSource applySettingsCts;

        public override string HelpTopic => "incident-report";

        public IncidentReportConfigurationViewModel(
            IProgressService progressService,
            IServerSettingsCacheService settingsCacheService,
            IConfigServerSelectionControlViewModel serverSelectionControlViewModel,
            IIncidentReportFacade incidentReportFacade,
            IServerInformationService serverInformationService,
            IDispatcherService dispatcherService,
            ILogOnService logOnService,
            Func<IValidationRule, string, SecurePasswordBoxViewModel> securePasswordBoxViewModelProvider,
            IViewService viewService) : base(viewService)
        {
            Categories = new ConcurrentObservableCollection<string>();
            this.viewService = viewService;
            this.progressService = progressService;
            this.settingsCacheService = settingsCacheService;
            this.incidentReportFacade = incidentReportFacade;
            this.serverInformationService = serverInformationService;
            this.dispatcherService = dispatcherService;
            this.logOnService = logOnService;
            NewCategoryViewModel = new NewCategoryViewModel();
            LocalIncidentReportSettings = new IncidentReportSettingsModel();

            ServerSelectionViewModel = serverSelectionControlViewModel;
            ServerSelectionViewModel.HasPermission = HasAccess;

            // Adding is enabled only when the typed name is not blank, passes
            // NewCategoryViewModel's path-part validation and is not already in the list.
            AddCategoryCommand = new RelayCommand(AddCategory, () =>
                !string.IsNullOrWhiteSpace(NewCategoryViewModel.NewCategoryName) &&
                NewCategoryViewModel.Validate() &&
                !Categories.Contains(NewCategoryViewModel.NewCategoryName));

            RemoveCategoryCommand = new RelayCommand(RemoveCategory, () => SelectedCategory != null);

            ApplyLocationCommand = new RelayCommandAsync(ApplyLocationAsync, CanExecuteApplyLocation);

            ApplyDescriptionCommand = new RelayCommandAsync(ApplyDescriptionAsync, CanExecuteApplyDescription);

            // The condition lambdas switch these rules off unless the network share is selected
            // with credentials, so a server-directory setup is never blocked by empty credential
            // fields.
            RegisterValidators(() => NetworkUsername,
                () => IsNetworkCredentialsUsed && IsNetworkDirectorySelected,
                new NotEmptyOrNullStringValidationRule(Resources.ValidationRuleMessage_EnterUserName));

            RegisterValidators(() => NetworkPasswordViewModel.Password, () =>
                    IsNetworkCredentialsUsed && IsNetworkDirectorySelected,
                new NotEmptyOrNullStringValidationRule(Resources.ValidationRuleMessage_EnterPassword));

            RegisterValidators(() => NetworkDirectoryPath, () => IsNetworkDirectorySelected,
                new NetworkSharePathValidationRule(Resources.ValidationRuleMessage_TheSyntaxOfTheEnteredPathIsInvalid));

            // The server path must be an absolute directory path, and only while the server
            // directory is the chosen location.
            RegisterValidators(() => ServerDirectoryPath, () => IsServerDirectorySelected,
                new DirectoryPathValidationRule(Resources.ValidationRuleMessage_TheSyntaxOfTheEnteredPathIsInvalid)
                {
                    IsAbsolute = true
                });

            NetworkPasswordViewModel = securePasswordBoxViewModelProvider(
                new NotEmptyOrNullStringValidationRule(Resources.ValidationRuleMessage_EnterPassword), string.Empty);

            DigitalSignaturePasswordViewModel = securePasswordBoxViewModelProvider(
                new NotEmptyOrNullStringValidationRule(Resources.ValidationRuleMessage_EnterPassword), string.Empty);

            // The confirmation box gets a getter for the signature password rather than a value,
            // so each validation compares against whatever the first box holds at that moment.
            ConfirmDigitalSignaturePasswordViewModel = securePasswordBoxViewModelProvider(
                new Client.Management.DevicePassword.Internal.Validators.PasswordConfirmationValidator(() => DigitalSignaturePasswordViewModel.Password), string.Empty);
        }
        public override string AutomationId => "incident_report_config_item";
        public override string TelemetryName => UserInteractionTelemetryResources.IncidentReport;

        public override string Title => Resources.IncidentReport;

        public override string ToolTip => Resources.IncidentReport;

        public override ConfigureItemId NavigationId => ConfigureItemId.IncidentReport;

        public ICommand AddCategoryCommand { get; }

        public ICommand RemoveCategoryCommand { get; }

        public ICommand ApplyDescriptionCommand { get; }

        public ICommand ApplyLocationCommand { get; }

        public IConfigServerSelectionControlViewModel ServerSelectionViewModel
        {
            get { return Get<IConfigServerSelectionControlViewModel>(); }
            private set { Set(value); }
        }

        public IncidentReportSettingsModel LocalIncidentReportSettings
        {
            get { return Get<IncidentReportSettingsModel>(); }
            set { Set(value); }
        }

        public NewCategoryViewModel NewCategoryViewModel { get; }
        public bool IsLoading
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// The two location flags are kept opposite: either setter writes the negated value under
        /// the other property's name, so after either one runs exactly one location is selected.
        /// </summary>
        public bool IsServerDirectorySelected
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                Set(!value, "IsNetworkDirectorySelected");
            }
        }

        public bool IsNetworkDirectorySelected
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                Set(!value, "IsServerDirectorySelected");
            }
        }

        public string ServerDirectoryPath
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string NetworkDirectoryPath
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public bool IsNetworkCredentialsUsed
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public string NetworkUsername
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public ISecurePasswordBoxViewModel NetworkPasswordViewModel { get; }

        public MediaContainerFormat MediaContainerFormat
        {
            get { return Get<MediaContainerFormat>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Turning the signature off also clears the password flag, so a signature password is
        /// never requested for a disabled signature.
        /// </summary>
        public bool IsDigitalSignatureUsed
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                if (!value)
                {
                    IsDigitalSignaturePasswordUsed = false;
                }
            }
        }

        public ISecurePasswordBoxViewModel DigitalSignaturePasswordViewModel { get; }

        public ISecurePasswordBoxViewModel ConfirmDigitalSignaturePasswordViewModel { get; }

        public bool IsDigitalSignaturePasswordUsed
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Password flag as last loaded or saved, kept for change detection because the settings
        /// model stores the password itself. RefreshValues derives it from a non-empty stored
        /// password.
        /// </summary>
        public bool LocalIsDigitalSignaturePasswordUsed
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public IList<MediaContainerFormat> ContainerFormats
        {
            get
            {
                // The third format is offered only when the development feature is on. Each read
                // returns a new array.
                if (DevelopmentFeatures.EnableAsf)
                {
                    return new[] { MediaContainerFormat.Asf, MediaContainerFormat.Avi, MediaContainerFormat.Unreal };
                }

                return new[] { MediaContainerFormat.Asf, MediaContainerFormat.Avi };
            }
        }

        public bool IsEnabled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public IConcurrentObservableCollection<string> Categories { get; }

        public string SelectedCategory
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        public string DescriptionTemplate
        {
            get { return Get<string>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Clearing the input leaves the add command disabled until a new name is typed. The whole
        /// list is then sent through the delayed upload, and InvalidateRequerySuggested makes WPF
        /// re-query CanExecute so the button state refreshes at once.
        /// </summary>
        private void AddCategory()
        {
            Categories.Add(NewCategoryViewModel.NewCategoryName);
            NewCategoryViewModel.NewCategoryName = string.Empty;
            ApplyCategories(ServerSelectionViewModel.SelectedServerId);
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Runs only when a category is selected, because of the command's CanExecute; the removal
        /// is sent through the same delayed upload.
        /// </summary>
        private void RemoveCategory()
        {
            Categories.Remove(SelectedCategory);
            ApplyCategories(ServerSelectionViewModel.SelectedServerId);
        }

        /// <summary>
        /// Saves the location, format and signature settings. Mismatched signature passwords stop
        /// it with a message before anything is sent.
        /// </summary>
        private Task ApplyLocationAsync()
        {
            if (!IsPasswordValid())
            {
                ShowErrorMessage(Resources.DigitalSignature_PasswordsDontMatch);
                return Task.CompletedTask;
            }

            // Credentials are sent only for a network share with credentials enabled; otherwise
            // username and password go as empty strings. The flags after each password are true
            // when its box is not showing its dummy placeholder.
            var settings = new IncidentReportSettingsDto(
                IsServerDirectorySelected,
                ServerDirectoryPath,
                NetworkDirectoryPath,
                IsNetworkDirectorySelected && IsNetworkCredentialsUsed,
                IsNetworkDirectorySelected && IsNetworkCredentialsUsed ? NetworkUsername : string.Empty,
                IsNetworkDirectorySelected && IsNetworkCredentialsUsed ? NetworkPasswordViewModel.Password : string.Empty,
                !NetworkPasswordViewModel.IsShowingDummyPassword,
                string.Empty,
                Converter.ToMediaContainerFormatDto(MediaContainerFormat),
                IsDigitalSignatureUsed,
                IsDigitalSignaturePasswordUsed ? DigitalSignaturePasswordViewModel.Password : string.Empty,
                !DigitalSignaturePasswordViewModel.IsShowingDummyPassword);

            // The server id is read before the asynchronous save, so changing the selection while
            // it runs does not redirect it to another server.
            var serverId = ServerSelectionViewModel.SelectedServerId;
            return progressService.ShowProgressWithTelemetryAsync(
                this,
                async (model, ct) =>
                {
                    model.Title = Resources.IncidentReport;
                    model.Message = Resources.IncidentSettings_Saving;
                    model.AddErrorMessage<Exception>(Resources.IncidentSettings_Failed_Set);
                    // Only RefreshValues clears IsLoading again, for instance after the cache
                    // reports a flush for this server.
                    IsLoading = true;
                    await incidentReportFacade.SetLocationAsync(serverId, settings, ct);

                    // Runs only after SetLocationAsync returns. If the call throws, the baseline
                    // keeps its old values and CanExecuteApplyLocation still sees the change.
                    UpdateIncidentSettings(LocalIncidentReportSettings, settings);

                    LocalIsDigitalSignaturePasswordUsed = IsDigitalSignaturePasswordUsed;
                },
                UserInteractionTelemetryResources.SavingIncidentReportLocationSetting);
        }

        private Task ApplyDescriptionAsync()
        {
            var serverId = ServerSelectionViewModel.SelectedServerId;
            return progressService.ShowProgressWithTelemetryAsync(
                this,
                async (model, ct) =>
                {
                    model.Title = Resources.IncidentReport;
                    model.Message = Resources.IncidentSettings_Saving;
                    model.AddErrorMessage<Exception>(Resources.IncidentSettings_Failed_Set);
                    IsLoading = true;
                    await incidentReportFacade.SetDescriptionAsync(serverId, DescriptionTemplate, ct);

                    // The baseline template is updated only after the server accepts it, which
                    // disables the command until the text is edited again.
                    LocalIncidentReportSettings.DescriptionTemplate = DescriptionTemplate;
                },
                UserInteractionTelemetryResources.SavingIncidentReportDescriptionSetting);
        }

        /// <summary>
        /// Each edit cancels and disposes the previous upload before starting a new one. The list
        /// is copied, so later edits don't alter what this upload sends. Example: adding "A" and
        /// then removing "B" within one second cancels the first upload during its delay, and only
        /// the second snapshot is sent. ApplyCategoriesAsync handles non-fatal errors itself, so
        /// only fatal ones reach CrashOnFaulted.
        /// </summary>
        private void ApplyCategories(ServerId serverId)
        {
            applyCategoriesCts?.Cancel();
            applyCategoriesCts?.Dispose();
            applyCategoriesCts = new CancellationTokenSource();
            _ = ApplyCategoriesAsync(serverId, Categories.ToList().ToReadOnly(), applyCategoriesCts.Token).CrashOnFaulted();
        }

        private async Task ApplyCategoriesAsync(ServerId serverId, IReadOnlyList<string> categories, CancellationToken ct)
        {
            try
            {
                // A one-second delay groups quick edits. Cancellation during or just after it ends
                // quietly in the catch below.
                await Task.Delay(1000, ct);
                ct.ThrowIfCancellationRequested();
                await incidentReportFacade.SetCategoriesAsync(serverId, categories, ct);
            }
            catch (OperationCanceledException)
            {
                // Expected
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // The local list is not reverted on failure, so it can differ from the server
                // until the next refresh.
                Log.Warn(ex);
                viewService.ShowMessageBoxWithTelemetry(
                    System.Windows.Application.Current.MainWindow,
                    Resources.IncidentCategories_Failed_Set,
                    Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning,
                    UserInteractionTelemetryResources.FailedToUpdateIncidentCategories);
            }
        }

        /// <summary>
        /// Its only caller reports the password mismatch, which is why the telemetry name is fixed.
        /// </summary>
        private void ShowErrorMessage(string message)
        {
            viewService.ShowMessageBoxWithTelemetry(
                        this,
                        message,
                        Resources.IncidentReport,
                        MessageBoxButton.OK,
                        MessageBoxImage.Information,
                        UserInteractionTelemetryResources.PasswordDoesNotMatch);
        }
        /// <summary>
        /// The passwords are valid when the signature or its password is off, or when both boxes
        /// still show the dummy placeholder for the stored password. Otherwise both must match and
        /// be non-empty. Examples: "abc"/"abc" gives true, "abc"/"abd" gives false, and ""/"" gives
        /// false.
        /// </summary>
        private bool IsPasswordValid()
        {
            if (IsDigitalSignatureUsed && IsDigitalSignaturePasswordUsed)
            {
                if (DigitalSignaturePasswordViewModel.IsShowingDummyPassword &&
                    ConfirmDigitalSignaturePasswordViewModel.IsShowingDummyPassword)
                {
                    return true;
                }

                return DigitalSignaturePasswordViewModel.Password == ConfirmDigitalSignaturePasswordViewModel.Password &&
                       !string.IsNullOrEmpty(DigitalSignaturePasswordViewModel.Password);
            }

            return true;
        }

        /// <summary>
        /// Enables the page, then disables it and clears IsLoading if the server is not connected.
        /// The message goes through the dispatcher because this can run from connection or flush
        /// events.
        /// </summary>
        private void RefreshValues(ServerId serverId)
        {
            IsEnabled = true;
            if (!serverInformationService.IsConnected(serverId))
            {
                IsEnabled = false;
                IsLoading = false;
                dispatcherService.DispatchOnUIThread(() =>
                        viewService.ShowMessageBoxWithTelemetry(
                                System.Windows.Application.Current.MainWindow,
                                Resources.FailedToRetrieveConfigurations,
                                Title,
                                MessageBoxButton.OK,
                                MessageBoxImage.Warning,
                                UserInteractionTelemetryResources.FailedToRetrieveConfiguration));
                return;
            }

            // Until the cache has been flushed for this server there is nothing to load. IsLoading
            // is left as the caller set it, and OnFlushPerformed refreshes later.
            if (!settingsCacheService.IsServerFlushed(serverId) ||
                !settingsCacheService.Settings.TryGetValue(serverId, out var serializableSettings))
            {
                return;
            }

            var incidentSettings = serializableSettings.IncidentReportSettings;
            var selected = SelectedCategory;
            // Values are written with Set and property names instead of through the setters, so
            // the setter side effects (clearing the signature-password flag, flipping the other
            // location flag) do not run. Both location flags are set here explicitly for that
            // reason.
            Set(incidentSettings.IsServerPathSelected, "IsServerDirectorySelected");
            Set(!incidentSettings.IsServerPathSelected, "IsNetworkDirectorySelected");
            Set(incidentSettings.ServerDirectoryPath, "ServerDirectoryPath");
            Set(incidentSettings.NetworkDirectoryPath, "NetworkDirectoryPath");
            Set(incidentSettings.NetworkUsername, "NetworkUsername");
            Set(incidentSettings.NetworkPassword, "Password");
            NetworkPasswordViewModel.IsShowingDummyPassword = !string.IsNullOrEmpty(incidentSettings.NetworkPassword);
            Set(incidentSettings.IsNetworkCredentialsUsed, "IsNetworkCredentialsUsed");
            Set(incidentSettings.DescriptionTemplate, "DescriptionTemplate");
            Set(incidentSettings.MediaContainerFormat, "MediaContainerFormat");
            Set(incidentSettings.IsDigitalSignatureUsed, "IsDigitalSignatureUsed");
            Set(!string.IsNullOrEmpty(incidentSettings.DigitalSignaturePassword), "IsDigitalSignaturePasswordUsed");
            // Both signature boxes show a placeholder when a stored password exists. While the
            // flag is on and the first box shows it, CanExecuteApplyLocation refuses to save.
            DigitalSignaturePasswordViewModel.IsShowingDummyPassword = IsDigitalSignaturePasswordUsed;
            ConfirmDigitalSignaturePasswordViewModel.IsShowingDummyPassword = IsDigitalSignaturePasswordUsed;

            Categories.Clear();
            Categories.AddRange(incidentSettings.Categories);
            // Keeps the selection across the reload. If the remembered name is gone from the new
            // list, FirstOrDefault yields null; for example, "Theft" selected but missing
            // afterwards clears the selection.
            if (selected is not null)
            {
                string category = Categories.FirstOrDefault(c => c == selected);
                SelectedCategory = category;
            }

            LocalIsDigitalSignaturePasswordUsed = IsDigitalSignaturePasswordUsed;
            // Becomes the baseline that the apply commands compare against.
            LocalIncidentReportSettings = incidentSettings;
            IsLoading = false;
        }

        public override object[] GetFilterableObjects()
        {
            // Supplies title, tooltip and group for text filtering of configuration items.
            return new object[] { Title, ToolTip, Group };
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;
            ServerSelectionViewModel.SelectedServerConnectionStateChanged += OnSelectedServerConnectionStatusChanged;
            settingsCacheService.FlushPerformed += OnFlushPerformed;

            // IsLoading is set before refreshing so it stays true while the cache is not yet
            // flushed for the selected server.
            IsLoading = true;
            RefreshValues(ServerSelectionViewModel.SelectedServerId);
        }

        /// <summary>
        /// Detaches handlers so a hidden page does not refresh. It also cancels a pending category
        /// upload, so a category edit made less than a second before leaving is not sent.
        /// </summary>
        public override void OnUnloaded()
        {
            base.OnUnloaded();
            ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;
            ServerSelectionViewModel.SelectedServerConnectionStateChanged -= OnSelectedServerConnectionStatusChanged;
            settingsCacheService.FlushPerformed -= OnFlushPerformed;

            if (applySettingsCts != null)
            {
                applySettingsCts.Cancel();
                applySettingsCts.Dispose();
                applySettingsCts = null;
            }

            if (applyCategoriesCts != null)
            {
                applyCategoriesCts.Cancel();
                applyCategoriesCts.Dispose();
                applyCategoriesCts = null;
            }
        }

        private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            IsLoading = true;
            RefreshValues(ServerSelectionViewModel.SelectedServerId);
        }

        private void OnSelectedServerConnectionStatusChanged(object sender, ServerConnectionStateChangedEventArgs e)
        {
            // A reconnect reloads values without setting IsLoading. Any other state just disables
            // editing.
            if (e.NewConnectionState == ServerConnectionState.Connected)
            {
                RefreshValues(ServerSelectionViewModel.SelectedServerId);
            }
            else
            {
                IsEnabled = false;
            }
        }

        private void OnFlushPerformed(object sender, FlushPerformedEventArgs e)
        {
            // Only flushes for the selected server matter, and they are ignored while logging out.
            if (e.ServerId != ServerSelectionViewModel.SelectedServerId)
            {
                return;
            }

            if (logOnService.IsLoggingOut)
            {
                return;
            }

            RefreshValues(ServerSelectionViewModel.SelectedServerId);
        }

        /// <summary>
        /// Rejects a template that is non-empty but only whitespace; an empty template is allowed.
        /// It also requires a difference from the baseline. Examples: "  " gives false; "" against
        /// a baseline of "X" gives true; text equal to the baseline gives false.
        /// </summary>
        private bool CanExecuteApplyDescription()
        {
            return !(!string.IsNullOrEmpty(DescriptionTemplate) && string.IsNullOrWhiteSpace(DescriptionTemplate)) &&
                   LocalIncidentReportSettings.DescriptionTemplate != DescriptionTemplate;
        }

        private bool CanExecuteApplyLocation()
        {
            // Nothing can be saved while any active validator fails, the signature passwords don't
            // match, or the signature password is on but its box still shows the placeholder.
            if (!Validate() ||
                !IsPasswordValid() ||
                (IsDigitalSignaturePasswordUsed && DigitalSignaturePasswordViewModel.IsShowingDummyPassword))
            {
                return false;
            }

            // Flag-level differences from the baseline enable saving on their own. The credential
            // flag counts only for a network share, and the password flag only while the signature
            // is on.
            if (IsServerDirectorySelected != LocalIncidentReportSettings.IsServerPathSelected ||
               MediaContainerFormat != LocalIncidentReportSettings.MediaContainerFormat ||
               (IsNetworkCredentialsUsed != LocalIncidentReportSettings.IsNetworkCredentialsUsed && IsNetworkDirectorySelected) ||
               (IsDigitalSignatureUsed != LocalIncidentReportSettings.IsDigitalSignatureUsed) ||
               ((IsDigitalSignaturePasswordUsed != LocalIsDigitalSignaturePasswordUsed) && IsDigitalSignatureUsed))
            {
                return true;
            }

            // Path edits count only when the baseline path is non-empty. For example, with an
            // empty stored network path, typing a share path alone returns false unless another
            // difference applies.
            bool networkDirectoryChanged = LocalIncidentReportSettings.NetworkDirectoryPath != NetworkDirectoryPath &&
                                            !string.IsNullOrEmpty(LocalIncidentReportSettings.NetworkDirectoryPath);
            bool serverDirectoryChanged = LocalIncidentReportSettings.ServerDirectoryPath != ServerDirectoryPath &&
                                               !string.IsNullOrEmpty(LocalIncidentReportSettings.ServerDirectoryPath);
            bool usernameChanged = NetworkUsername != LocalIncidentReportSettings.NetworkUsername;
            // Compares the box text directly with the stored password from the baseline.
            bool passwordChanged = NetworkPasswordViewModel.Password != LocalIncidentReportSettings.NetworkPassword;
            bool digitalPasswordChanged = DigitalSignaturePasswordViewModel.Password != LocalIncidentReportSettings.DigitalSignaturePassword;

            // Each kind of text change counts only while the option it belongs to is active.
            return (IsNetworkDirectorySelected && networkDirectoryChanged)
                || (IsServerDirectorySelected && serverDirectoryChanged)
                || (IsNetworkDirectorySelected && IsNetworkCredentialsUsed && (usernameChanged || passwordChanged))
                || (IsDigitalSignaturePasswordUsed && digitalPasswordChanged);
        }

        /// <summary>
        /// Copies what was just saved into the baseline, converting the format back from its DTO
        /// form. The description template and categories are saved separately and are not touched
        /// here.
        /// </summary>
        private static void UpdateIncidentSettings(IncidentReportSettingsModel settings, IncidentReportSettingsDto incidentReportDto)
        {
            settings.IsServerPathSelected = incidentReportDto.IsServerPathSelected;
            settings.ServerDirectoryPath = incidentReportDto.ServerDirectoryPath;
            settings.NetworkDirectoryPath = incidentReportDto.NetworkDirectoryPath;
            settings.IsNetworkCredentialsUsed = incidentReportDto.IsNetworkCredentialsUsed;
            settings.NetworkUsername = incidentReportDto.NetworkUsername;
            settings.NetworkPassword = incidentReportDto.NetworkPassword;
            settings.MediaContainerFormat = Converter.ToMediaContainerFormat(incidentReportDto.MediaContainerFormat);
            settings.IsDigitalSignatureUsed = incidentReportDto.IsDigitalSignatureUsed;
            settings.DigitalSignaturePassword = incidentReportDto.DigitalSignaturePassword;
        }
    }
}
