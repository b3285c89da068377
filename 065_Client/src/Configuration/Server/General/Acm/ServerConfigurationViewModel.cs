/*
 * Loads and edits two per-server settings groups, log retention days and automatic restore points,
 * for the server the selection control reports. OnLoaded subscribes to selection changes and
 * starts a load, which fetches both groups concurrently, cancels any earlier load and keeps copies
 * of the fetched values as rollback points. Edits mark a group dirty, and the apply commands or a
 * toggle of the enabled flag send only a dirty group, after a one-second delay that a newer send
 * of the same group cancels. Results are written back only while the same server stays selected,
 * and a failed send restores the copies and shows a message box through the dispatcher.
 */
using Client.Configuration.Tab;
using Telvonex.UI.Controls.Binding;
using Telvonex.Core.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Numeric;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.UIDispatcher;
using CA.Core.FeatureToggling;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Configuration.Workspace;
using Client.Properties;
using WindowsClientApi.Common.LogHandling;
using WindowsClientApi.Common.LogHandling.Dtos;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using DeviceHandling = WindowsClientApi.DeviceHandling;

namespace Client.Configuration.Server.General.Acm
{
    [AcmOnly]
    public class ServerConfigurationViewModel : ServerConfigurationItemBase
    {
        private readonly IViewService viewService;
        private readonly ILogSettingsFacade logSettingsFacade;
        private readonly IDispatcherService dispatcherService;
        private readonly DeviceHandling::RestorePoint.IRestorePointConfigurationFacade restorePointConfigurationFacade;
        /// <summary>
        /// Token source for the current load; UpdateValues replaces it on every call, so only the
        /// latest load can be cancelled through it.
        /// </summary>
        private CancellationTokenSource loadCts;
        /// <summary>
        /// Each settings group has its own source, so a new send of one group cancels only the
        /// pending send of that same group.
        /// </summary>
        private CancellationTokenSource applyLogCts;
        private CancellationTokenSource applyRestorePointSettingsCts;
        /// <summary>
        /// Last values confirmed by a load or a successful send; the apply methods put these back
        /// into the properties when a send fails.
        /// </summary>
        private uint daysToKeepLogsOriginal;
        private uint maxNumberOfAutomaticRestorePointsOriginal;
        private bool isAutomaticRestorePointsEnabledOriginal;
        /// <summary>
        /// Dirty flags: the property setters set them even when the value is unchanged, and they
        /// are cleared after a load and when an apply starts.
        /// </summary>
        private bool logSettingIsChanged;
        private bool restorePointSettingsIsChanged;

        public ServerConfigurationViewModel(
            IViewService viewService,
            IConfigServerSelectionControlViewModel serverSelectionControlViewModel,
            DeviceHandling::RestorePoint.IRestorePointConfigurationFacade restorePointConfigurationFacade,
            ILogSettingsFacade logSettingsFacade,
            IDispatcherService dispatcherService)
        {
            this.viewService = viewService;
            this.restorePointConfigurationFacade = restorePointConfigurationFacade;
            this.logSettingsFacade = logSettingsFacade;
            this.dispatcherService = dispatcherService;
            ServerSelectionViewModel = serverSelectionControlViewModel;
            ServerSelectionViewModel.HasPermission = HasAccess;

            // Both commands report they cannot execute while IsLoading is true; toggling the
            // enabled flag calls ApplyRestorePointSettings directly and does not go through this
            // check.
            ApplyLogSettingsCommand = new RelayCommand(
                execute: ApplyLogSettings,
                canExecute: () =>
                    !IsLoading);
            ApplyRestorePointSettingsCommand = new RelayCommand(
                execute: ApplyRestorePointSettings,
                canExecute: () =>
                    !IsLoading);
    
            // The allowed restore point count is 1 to 1000, so for example 0 or 1001 fails with
            // the resource message; the enabled flag is passed to RegisterValidators alongside the
            // count.
            var numberOfRestorePointsValidatorRule = new NumericRangeValidationRule
            {
                MinValue = 1,
                MaxValue = 1000,
                Message = Resources.ValidationRuleMessage_NumberOfRestorePoints
            };

            RegisterValidators(() => MaxNumberOfAutomaticRestorePoints, () => IsAutomaticRestorePointsEnabled, numberOfRestorePointsValidatorRule);
        }

        public override string HelpIdentifier
        {
            get { return "general_settings.html"; }
        }

        public override string Title
        {
            get { return Resources.Configuration_Title_Server_General; }
        }

        public override string ToolTip
        {
            get { return Resources.Configuration_ServerGeneral_ToolTip; }
        }

        public override ConfigureItemSortOrder Order
        {
            get { return ConfigureItemSortOrder.ServerGeneral; }
        }

        public static string LogTitle
        {
            get { return Resources.ServerConfigurationViewModel_LogTitle; }
        }

        public static string RestorePointTitle
        {
            get { return Resources.ServerConfigurationViewModel_RestorePointTitle; }
        }

        public ICommand ApplyLogSettingsCommand { get; }

        public ICommand ApplyRestorePointSettingsCommand { get; }

        public IConfigServerSelectionControlViewModel ServerSelectionViewModel
        {
            get { return Get<IConfigServerSelectionControlViewModel>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Set true at the start of UpdateValuesAsync and false in its finally block; the two
        /// commands read it.
        /// </summary>
        public bool IsLoading
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public uint DaysToKeepLogs
        {
            get { return Get<uint>(); }
            set { Set(value); logSettingIsChanged = true; }
        }

        /// <summary>
        /// Unlike the enabled flag, changing the count only marks the group dirty; nothing is sent
        /// until the apply command runs.
        /// </summary>
        public uint MaxNumberOfAutomaticRestorePoints
        {
            get { return Get<uint>(); }
            set
            {
                Set(value);
                restorePointSettingsIsChanged = true;
            }
        }

        public bool IsAutomaticRestorePointsEnabled
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                restorePointSettingsIsChanged = true;
                // Toggling the checkbox sends at once, without waiting for the apply command; the
                // load path sets the value with Set and does not reach this setter.
                ApplyRestorePointSettings();
            }
        }

        public override void OnLoaded()
        {
            // Call the base
            base.OnLoaded();

            // Listen for changes in the server selection
            ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;

            // Request configuration values
            UpdateValues();
        }

        /// <summary>
        /// Removing the handler pairs with the subscription in OnLoaded; without it a selection
        /// change would still start loads after the view is unloaded.
        /// </summary>
        public override void OnUnloaded()
        {
            // Call the base
            base.OnUnloaded();

            // Cancel pending load and release the token sources
            loadCts?.Cancel();
            loadCts?.Dispose();
            loadCts = null;

            applyLogCts?.Dispose();
            applyLogCts = null;

            applyRestorePointSettingsCts?.Dispose();
            applyRestorePointSettingsCts = null;


            // Stop listening for changes in server selection
            ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;
        }

        /// <summary>
        /// Returns the item's display strings, including both section titles, as the objects
        /// offered for filtering.
        /// </summary>
        public override object[] GetFilterableObjects()
        {
            return new[]
            {
                Title,
                ToolTip,
                Group,
                LogTitle,
                RestorePointTitle
            };
        }

        /// <summary>
        /// Cancels and disposes the previous source before creating a new one, so an earlier load
        /// still in flight sees its token cancelled; the returned task is not awaited, and
        /// FailOnFaulted is applied to it.
        /// </summary>
        private void UpdateValues()
        {
            // Cancel pending request
            loadCts?.Cancel();
            loadCts?.Dispose();
            loadCts = null;

            loadCts = new CancellationTokenSource();
            UpdateValuesAsync(ServerSelectionViewModel.SelectedServerId, loadCts.Token).FailOnFaulted();
        }

        /// <summary>
        /// An empty id returns before IsLoading is touched, so no progress indicator and no message
        /// box appear.
        /// </summary>
        private async Task UpdateValuesAsync(ServerId serverId, CancellationToken ct)
        {
            // Ignore empty selections
            if (serverId == ServerId.Empty) return;

            try
            {
                // Show progress indicator as if we where doing this stuff synchronously
                IsLoading = true;
                // Both fetches start before anything is awaited, so they run at the same time;
                // awaiting WhenAll raises a single exception even if both fail, so at most one
                // message box is shown.
                var tasks = new List<Task>
                {
                    UpdateLogSettingsAsync(serverId, ct),
                    UpdateRestorePointSettingsAsync(serverId, ct)
                };
                await Task.WhenAll(tasks);
            }
            catch (OperationCanceledException)
            {
                /*IGNORE*/
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Notify about potential error
                dispatcherService.DispatchOnUIThread(() => viewService.ShowMessageBox(System.Windows.Application.Current.MainWindow,
                    Resources.ServerConfigurationViewModel_Get_Failed,
                    Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Exclamation));

                // Log it
                Log.Warn(ex);
            }
            finally
            {
                // Stop indicating progress
                IsLoading = false;
            }
        }

        /// <summary>
        /// A null DTO keeps the current value. For example, a DTO with 30 sets DaysToKeepLogs and
        /// its original to 30. Because the property setter marks the group dirty, the flag is
        /// cleared afterwards.
        /// </summary>
        private async Task UpdateLogSettingsAsync(ServerId serverId, CancellationToken ct)
        {
            LogSettingsDto logSettings = await logSettingsFacade.GetLogSettingsAsync((ServerIdDto)serverId);
            DaysToKeepLogs = (uint?)logSettings?.DaysToKeepLogs ?? DaysToKeepLogs;
            daysToKeepLogsOriginal = DaysToKeepLogs;
            logSettingIsChanged = false;
        }

        /// <summary>
        /// As in the log load, a null configuration keeps both current values, which then become
        /// the rollback originals.
        /// </summary>
        private async Task UpdateRestorePointSettingsAsync(ServerId serverId, CancellationToken ct)
        {
            var restorePointConfig =
                await restorePointConfigurationFacade.GetRestorePointConfigurationAsync((ServerIdDto)serverId, ct);
            MaxNumberOfAutomaticRestorePoints = (uint?)restorePointConfig?.MaxNumberOfAutomaticRestorePoints ??
                                                    MaxNumberOfAutomaticRestorePoints;
            Set(restorePointConfig?.IsAutomaticRestorePointsEnabled ??
                IsAutomaticRestorePointsEnabled, nameof(IsAutomaticRestorePointsEnabled));
            maxNumberOfAutomaticRestorePointsOriginal = MaxNumberOfAutomaticRestorePoints;
            isAutomaticRestorePointsEnabledOriginal = IsAutomaticRestorePointsEnabled;
            // Cleared last for the same reason: the count setter above marks the settings as
            // changed.
            restorePointSettingsIsChanged = false;
        }

        /// <summary>
        /// Waits one second on the token, so a second ApplyLogSettings call within that window
        /// cancels this send before anything reaches the server; the facade call itself receives no
        /// token.
        /// </summary>
        private async Task ApplyLogSettingsAsync(ServerId serverId, uint daysToKeepLogs, CancellationToken ct)
        {
            try
            {
                // Do the delay inside the try-block to handle cancellation exceptions.
                await Task.Delay(1000, ct);
                ct.ThrowIfCancellationRequested();

                var settings = new LogSettingsDto((Guid)serverId, (int)daysToKeepLogs);
                await logSettingsFacade.SetLogSettingsAsync(settings);
                
                // Written back only if the same server is still selected; Set with the name
                // updates the bound value without marking the group dirty, and the sent value
                // becomes the new rollback point.
                if (ServerSelectionViewModel.SelectedServerId == serverId)
                {
                    Set((uint)settings.DaysToKeepLogs, nameof(DaysToKeepLogs));
                    daysToKeepLogsOriginal = DaysToKeepLogs;
                }
            }
            catch (OperationCanceledException)
            {
                /*IGNORE*/
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // On failure the field returns to the last confirmed value, again only for the
                // same server, and the message box is shown through the dispatcher on the UI
                // thread.
                Log.Warn(ex);
                if (ServerSelectionViewModel.SelectedServerId == serverId)
                {
                    Set(daysToKeepLogsOriginal, nameof(DaysToKeepLogs));
                }
                dispatcherService.DispatchOnUIThread(() => viewService.ShowMessageBox(System.Windows.Application.Current.MainWindow,
                    Resources.DeleteLogInterval_Failed_Set,
                    Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Exclamation));
            }
        }

        /// <summary>
        /// Same delay, cancel and write-back pattern as the log send, but here the token is also
        /// passed to the facade call and both restore point values are sent together.
        /// </summary>
        private async Task ApplyRestorePointSettingsAsync(ServerId serverId, uint maxNumberOfAutomaticRestorePoints, bool isAutomaticRestorePointsEnabled, CancellationToken ct)
        {
            try
            {
                await Task.Delay(1000, ct);
                ct.ThrowIfCancellationRequested();

                // Constructor arguments are the server id, then the enabled flag, then the count
                // converted to int.
                var settings = new DeviceHandling::RestorePoint.Dtos.RestorePointConfigurationDto((Guid)serverId, isAutomaticRestorePointsEnabled, (int) maxNumberOfAutomaticRestorePoints);
                await restorePointConfigurationFacade.SetRestorePointConfigurationAsync(settings, ct);

                if (ServerSelectionViewModel.SelectedServerId == serverId)
                {
                    Set((uint)settings.MaxNumberOfAutomaticRestorePoints, nameof(MaxNumberOfAutomaticRestorePoints));
                    Set(settings.IsAutomaticRestorePointsEnabled, nameof(IsAutomaticRestorePointsEnabled));
                    maxNumberOfAutomaticRestorePointsOriginal = MaxNumberOfAutomaticRestorePoints;
                    isAutomaticRestorePointsEnabledOriginal = IsAutomaticRestorePointsEnabled;
                }
            }
            catch (OperationCanceledException)
            {
                /*IGNORE*/
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn(ex);
                // Both fields roll back together, and the message uses the same failure resource
                // as the log send.
                if (ServerSelectionViewModel.SelectedServerId == serverId)
                {
                    Set(maxNumberOfAutomaticRestorePointsOriginal, nameof(MaxNumberOfAutomaticRestorePoints));
                    Set(isAutomaticRestorePointsEnabledOriginal, nameof(IsAutomaticRestorePointsEnabled));
                }
                dispatcherService.DispatchOnUIThread(() => viewService.ShowMessageBox(System.Windows.Application.Current.MainWindow,
                    Resources.DeleteLogInterval_Failed_Set,
                    Title,
                    MessageBoxButton.OK,
                    MessageBoxImage.Exclamation));
            }
        }

        /// <summary>
        /// The dirty flag is cleared before sending, so a second click without a new edit sends
        /// nothing; editing 30 to 14 and clicking twice queues one send. The server id and value
        /// are captured now, so later edits do not change a send that is already queued.
        /// </summary>
        private void ApplyLogSettings()
        {
            if (!logSettingIsChanged) return;
            logSettingIsChanged = false;
            // Cancel pending request
            // If user clicks the configure button for a new server, it will cancel the old configure set request to that server.
            applyLogCts?.Cancel();
            applyLogCts?.Dispose();
            applyLogCts = null;

            applyLogCts = new CancellationTokenSource();
            ApplyLogSettingsAsync(ServerSelectionViewModel.SelectedServerId, DaysToKeepLogs, applyLogCts.Token).FailOnFaulted();
        }
                
        /// <summary>
        /// Called by the command and by the enabled-flag setter, which marks the group dirty first,
        /// so every toggle queues a send with the current count; two toggles within one second
        /// cancel the first send, and only the final state is sent.
        /// </summary>
        private void ApplyRestorePointSettings()
        {
            if (!restorePointSettingsIsChanged) return;
            restorePointSettingsIsChanged = false;
            // Cancel pending request
            // If user clicks the configure button for a new server, it will cancel the old configure set request to that server.
            applyRestorePointSettingsCts?.Cancel();
            applyRestorePointSettingsCts?.Dispose();
            applyRestorePointSettingsCts = null;

            applyRestorePointSettingsCts = new CancellationTokenSource();
            ApplyRestorePointSettingsAsync(ServerSelectionViewModel.SelectedServerId, MaxNumberOfAutomaticRestorePoints, IsAutomaticRestorePointsEnabled, applyRestorePointSettingsCts.Token).FailOnFaulted();
        }

        /// <summary>
        /// Reloads both groups for the new server; a send already queued keeps its captured id, and
        /// it skips the write-back because the selection check no longer matches.
        /// </summary>
        private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            UpdateValues();
        }
    }
}
