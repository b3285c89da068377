/*
 * Loads and saves one server's firmware-upgrade settings (check interval, parallel or sequential
 * execution, cancel on error) and shows when the firmware list was last refreshed. Update starts a
 * cancellable load that writes the properties through the base Set without running their setters.
 * User edits go through the setters, which call Apply to schedule a delayed save for the current
 * serverId. Both token sources are replaced on each new request, so only the newest load or save
 * completes. On unload or server change, CheckForNewFirmwares may start a background firmware-list
 * refresh when the user changed the interval and has not checked manually.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using Client.Common.Cache;
using Client.Common.Firmware;
using Client.Common.Telemetering;
using Client.Configuration.Server.UserPermission;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.DeviceHandling.Firmware;
using WindowsClientApi.DeviceHandling.Firmware.Dtos;
using CA.Core.ApplicationSettings;
using Client.Properties;

namespace Client.Configuration.ConnectedServices.UpgradeFirmware
{
    internal class UpgradeFirmwareSettingsViewModel : ViewModelBase
    {
        private readonly IViewService viewService;
        private readonly IProgressService progressService;
        private readonly IFirmwareFacade firmwareFacade;
        private readonly IFirmwareCacheService firmwareCacheService;
        private readonly IFirmwareSettingsFacade firmwareSettingsFacade;
        private readonly INewFirmwareNotificationService newFirmwareNotificationService;
        private readonly ICacheService cacheService;
        private readonly IDispatcherService dispatcherService;
        /// <summary>
        /// Replaced by each Update, so a load still running for an earlier server is cancelled
        /// before the next one starts.
        /// </summary>
        private CancellationTokenSource updateCts = null;
        /// <summary>
        /// Holds the pending save; each Apply cancels it and creates a new one, which is what
        /// delays and merges saves.
        /// </summary>
        private CancellationTokenSource applyCts = null;
        /// <summary>
        /// Set only by the SelectedUpdateInterval setter and cleared when settings are loaded, so
        /// it marks a user change since the last load; CheckForNewFirmwares requires it.
        /// </summary>
        private bool isCheckForFirmwareChanged = false;
        /// <summary>
        /// The interval last loaded from the server. It is sent when no listed option matches it.
        /// </summary>
        private CheckForUpdatesIntervalDto? loadedInterval = null;
        /// <summary>
        /// Update returns without loading while this is still empty.
        /// </summary>
        private ServerId serverId = ServerId.Empty;

        public static string Title => Resources.FirmwareUpgradeSettings_Title;

        public string AutomaticMainInstruction { get; }

        /// <summary>
        /// Has no change notification; it is set after a manual check and reset on server change,
        /// and while true CheckForNewFirmwares skips the automatic refresh.
        /// </summary>
        public bool HasCheckedForUpdates { get; set; }

        public string OrderMainInstruction { get; set; }

        public bool IsEnabled
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsParallel
        {
            get => Get<bool>();
            // Each of the three option setters stores the value and then calls Apply; the saved
            // settings are built from IsParallel and IsCancelOnError.
            set
            {
                Set(value);
                Apply();
            }
        }

        public bool IsSequence
        {
            get => Get<bool>();
            set
            {
                Set(value);
                Apply();
            }
        }

        public bool IsCancelOnError
        {
            get => Get<bool>();
            set
            {
                Set(value);
                Apply();
            }
        }

        /// <summary>
        /// True while the settings request is in flight; CheckForNewFirmwares does nothing while it
        /// is set.
        /// </summary>
        public bool IsLoading
        {
            get => Get<bool>();
            set => Set(value);
        }

        
        public ICommand CheckForNewFirmwareCommand { get; }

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

        public CheckForUpdatesIntervalViewModel SelectedUpdateInterval
        {
            get => Get<CheckForUpdatesIntervalViewModel>();
            // Marking the change before saving lets a later unload or server switch start an
            // automatic firmware refresh.
            set
            {
                Set(value);
                isCheckForFirmwareChanged = true;
                Apply();
            }
        }

        public string LatestUpdate
        {
            get => Get<string>();
            private set => Set(value);
        }

        public UpgradeFirmwareSettingsViewModel(
            IViewService viewService,
            IProgressService progressService,
            IFirmwareFacade firmwareFacade,
            IFirmwareCacheService firmwareCacheService,
            IFirmwareSettingsFacade firmwareSettingsFacade,
            IProductInformation productInformation,
            INewFirmwareNotificationService newFirmwareNotificationService,
            ICacheService cacheService,
            IDispatcherService dispatcherService)
        {
            this.viewService = viewService;
            this.progressService = progressService;
            this.firmwareFacade = firmwareFacade;
            this.firmwareCacheService = firmwareCacheService;
            this.firmwareSettingsFacade = firmwareSettingsFacade;
            this.newFirmwareNotificationService = newFirmwareNotificationService;
            this.cacheService = cacheService;
            this.dispatcherService = dispatcherService;
            
            CheckForNewFirmwareCommand = new RelayCommandAsync(CheckForUpdatesAsync);

            // Only two options are offered; a server interval matching neither leaves
            // SelectedUpdateInterval null, and Apply then falls back to loadedInterval.
            UpdateIntervals = new List<CheckForUpdatesIntervalViewModel>
            {
                new CheckForUpdatesIntervalViewModel(Resources.UpgradeFirmwareSettingsDialogViewModel_Never, CheckForUpdatesIntervalDto.Never),
                new CheckForUpdatesIntervalViewModel(Resources.UpgradeFirmwareSettingsDialogViewModel_EveryStartUp, CheckForUpdatesIntervalDto.EveryStartUp)
            };

            AutomaticMainInstruction = string.Format(CultureInfo.CurrentUICulture, Resources.UpgradeFirmwareSettingsDialogViewModel_AutomaticMainInstruction, productInformation.ProductUIName);
            OrderMainInstruction = string.Format(CultureInfo.CurrentUICulture, Resources.UpgradeFirmwareSettingsDialogViewModel_OrderMainInstruction, productInformation.ProductUIName);
        }

        public static bool HasAccess(TotalUserPermissionsDto permissions)
        {
            return permissions.CanManageSystem;
        }

        public static object[] GetFilterableObjects()
        {
            return new object[] { Title };
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            Update();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            // Cancels a load in progress so its results are not written after the view is gone.
            if (updateCts != null)
            {
                updateCts.Cancel();
                updateCts.Dispose();
                updateCts = null;
            }
            if (applyCts != null)
            {
                applyCts.Dispose();
                applyCts = null;
            }
            // May start a background firmware refresh when the user changed the interval during
            // this visit.
            CheckForNewFirmwares();
        }

        public void ChangeServer(ServerId id)
        {
            // Reselecting the same server keeps the current values and does not reload.
            if (id == serverId)
                return;

            serverId = id;
            // Runs while HasCheckedForUpdates still holds the previous server's value; it is reset
            // for the new server only afterwards.
            CheckForNewFirmwares();
            HasCheckedForUpdates = false;
            Update();
        }

        public void Update()
        {
            // Re-enables the view on each call, undoing the disable left by an earlier failed
            // load.
            IsEnabled = true;

            if (updateCts != null)
            {
                updateCts.Cancel();
                updateCts.Dispose();
                updateCts = null;
            }

            // With no server selected nothing is loaded, but any earlier load has already been
            // cancelled above.
            if (serverId == ServerId.Empty)
                return;

            updateCts = new CancellationTokenSource();
            // The id is passed as an argument, so the load keeps targeting the server it began for
            // even if serverId changes.
            UpdateAsync(serverId, updateCts.Token).CrashOnFaulted();
        }

        private void ShowWarningMessage(string message)
        {
            viewService.ShowMessageBoxWithTelemetry(this, message, UpgradeFirmwareSettingsViewModel.Title, MessageBoxButton.OK,
                MessageBoxImage.Warning, UserInteractionTelemetryResources.FailedToChangeUpgradeFirmwareSettings);
        }

        /// <summary>
        /// Debounces saves. Each change cancels the pending save, so three toggles within a second
        /// send one request with the final values. When SelectedUpdateInterval is not set, the
        /// interval last loaded from the server is sent.
        /// </summary>
        private void Apply()
        {
            // If both the selection and loadedInterval are null, nothing is saved.
            var selectedInterval = SelectedUpdateInterval?.Interval ?? loadedInterval;
            if (selectedInterval == null)
                return;

            // Cancelling the previous token makes its Task.Delay throw, so only the last change
            // within the wait reaches the server.
            if (applyCts != null)
            {
                applyCts.Cancel();
                applyCts.Dispose();
            }

            applyCts = new CancellationTokenSource();
            // The cast unwraps the nullable, which the null check above guarantees has a value.
            var firmwareSettingsDto = new FirmwareSettingsDto((CheckForUpdatesIntervalDto)selectedInterval, IsParallel, IsCancelOnError, null);
            ApplyAsync(serverId, firmwareSettingsDto, applyCts.Token).CrashOnFaulted();
        }

        private async Task ApplyAsync(ServerId id, FirmwareSettingsDto dto, CancellationToken ct)
        {
            try
            {
                // Example: changes at 0, 400 and 800 ms each restart the wait, so the single save
                // goes out about 1800 ms after the first change.
                await Task.Delay(1000, ct);
                // Catches a cancellation that arrives just after the delay finishes, before the
                // request is sent.
                ct.ThrowIfCancellationRequested();
                await firmwareSettingsFacade.SetFirmwareSettingsAsync(id, dto, ct);
            }
            catch (OperationCanceledException) { }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Cancelled saves are dropped silently; only real failures warn the user, with
                // this view model as the message owner.
                ShowWarningMessage(Resources.UpgradeFirmwareSettings_SettingFailed);
                Log.Warn(ex);
            }
        }

        private async Task UpdateAsync(ServerId id, CancellationToken ct)
        {
            try
            {
                // Users without system management rights get no load, and the view keeps its
                // current values.
                if (!cacheService.GetCache<IUserPermissionCache>(serverId).Permissions.CanManageSystem)
                    return;

                IsLoading = true;
                // One server is requested, so the first entry is its settings; a null or empty
                // result keeps the current values.
                var resultList = await firmwareSettingsFacade.GetFirmwareSettingsAsync(new List<ServerIdDto>(){ id }, ct);
                var result = resultList?.FirstOrDefault();
                if (result == null)
                    return;

                // Cleared so that loaded values do not count as a user change for the automatic
                // refresh.
                isCheckForFirmwareChanged = false;
                loadedInterval = result.CheckForUpdatesInterval;
                var interval = UpdateIntervals.FirstOrDefault(viewModel => viewModel.Interval == result.CheckForUpdatesInterval);
                // Set with a property name stores the value without running the setter bodies, so
                // loading neither triggers Apply nor marks the interval as changed.
                Set(result.ExecuteInParallel, nameof(IsParallel));
                Set(!result.ExecuteInParallel, nameof(IsSequence));
                Set(result.CancelOnError, nameof(IsCancelOnError));
                Set(interval, nameof(SelectedUpdateInterval));
                
                // Cleared before the second request so the settings are usable while the update
                // time loads; the finally block clears it again on early return or failure.
                IsLoading = false;
                var latestUpdateTime = await firmwareFacade.GetLatestUpdateTimesAsync(id, ct);
                var updateTime = latestUpdateTime?.FirstOrDefault();
                SetLatestUpdateTime(updateTime);
            }
            catch (OperationCanceledException) { }
            catch (Exception ex) when(ex.IsNotFatal())
            {
                Log.Warn(ex);

                // Disables the view and shows the warning through the dispatcher on the UI thread,
                // owned by the main window.
                IsEnabled = false;
                dispatcherService.DispatchOnUIThread(() => 
                    viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Resources.FailedToRetrieveConfigurations, UpgradeFirmwareSettingsViewModel.Title,
                        MessageBoxButton.OK, MessageBoxImage.Warning, UserInteractionTelemetryResources.FailedToRetrieveConfiguration));
            }
            finally
            {
                IsLoading = false;
            }
        }

        private async Task CheckForUpdatesAsync()
        {
            // Shows a progress dialog that refreshes the firmware cache and returns its
            // LastModified time; failures show the message registered on progress.
            var retrievedLatestUpdate = await progressService.ShowProgressWithTelemetryAsync(this, async (progress, ct) =>
            {
                progress.Title = Title;
                progress.Message = Resources.CheckForNewFirmwareCommand_FirmwareList_Message;
                progress.AddErrorMessage<Exception>(Resources.CheckForNewFirmwareCommand_FirmwareList_Message_Failed);

                await firmwareCacheService.RefreshAsync(false, ct, true);
                return firmwareCacheService.LastModified;
            }, UserInteractionTelemetryResources.RetrievingFirmwareUpdatesList);

            // A null time leaves the displayed time and HasCheckedForUpdates unchanged.
            if (retrievedLatestUpdate != null)
            {
                SetLatestUpdateTime(retrievedLatestUpdate);
                HasCheckedForUpdates = true;
                newFirmwareNotificationService.RetriggerCache();
            }
        }

        private void SetLatestUpdateTime(DateTime? latestUpdate)
        {
            LatestCheckForUpdateTime = latestUpdate;

            // A time is shown converted to local time; null shows the not-performed text instead.
            if (latestUpdate != null)
                LatestUpdate = string.Format(CultureInfo.CurrentUICulture, Resources.UpgradeFirmwareSettingsDialogViewModel_SetLatestUpdateTime, latestUpdate.Value.ToLocalTime());
            else
                LatestUpdate = Resources.UpgradeFirmwareSettingsDialogViewModel_SetLatestUpdateTime_NotPerformed;
        }

        private void CheckForNewFirmwares()
        {
            // Example: after the user changes the interval to EveryStartUp and leaves without a
            // manual check, the refresh runs; with Never, while loading, or after a manual check
            // it does not.
            if (IsLoading || !isCheckForFirmwareChanged || HasCheckedForUpdates || SelectedUpdateInterval.Interval == CheckForUpdatesIntervalDto.Never)
                return;

            Task.Run(CheckForNewFirmwaresAsync).CrashOnFaulted();
        }

        private async Task CheckForNewFirmwaresAsync()
        {
            try
            {
                // Runs without a cancellation token, so the refresh continues after unload;
                // failures are only logged, never shown.
                await firmwareCacheService.RefreshAsync(false, CancellationToken.None, false);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to get firmware info's from vendor.example: {ex.Message}");
            }
        }
    }
}
