/*
 * Backs the firmware upgrade settings for one selected server. Update loads that server's settings
 * into the bound properties without triggering a save, then fetches the time of the latest update
 * check. Each user edit calls Apply, which waits one second and then sends the full settings, and
 * a newer edit cancels the pending send. The check command refreshes the firmware list through the
 * firmware service. CheckForNewFirmwares starts a background refresh on the servers when the page
 * unloads or the server changes, but only after the user has changed the interval and no check has
 * run yet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CA.Core.ApplicationSettings;
using Client.Common.Firmware;
using Client.Properties;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.Web;
using WindowsClientApi.Common.MyTelvonex.Dtos;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.DeviceHandling.Firmware;
using WindowsClientApi.DeviceHandling.Firmware.Dtos;
using RelayCommandAsync = Telvonex.UI.Mvvm.RelayCommandAsync;

namespace Client.Configuration.MyTelvonex.UpgradeFirmware
{
    internal class UpgradeFirmwareSettingsViewModel : ViewModelBase
    {
        private readonly IViewService viewService;
        private readonly IUpdateFirmwareListService updateFirmwareListService;
        private readonly IFirmwareFacade firmwareFacade;
        private readonly IFirmwareSettingsFacade firmwareSettingsFacade;
        private readonly ITelvonexFirmwareService telvonexFirmwareService;
        private readonly INewFirmwareNotificationService newFirmwareNotificationService;
        /// <summary>
        /// This holds the token for the one pending load, and each new Update cancels and replaces
        /// it.
        /// </summary>
        private CancellationTokenSource updateCts;
        /// <summary>
        /// This holds the token for the one pending save, and each new Apply cancels and replaces
        /// it.
        /// </summary>
        private CancellationTokenSource applyCts;
        private MyTelvonexAccountDto account;
        /// <summary>
        /// While this is Empty, Update starts nothing, and ChangeServer is what sets a real server.
        /// </summary>
        private ServerId serverId = ServerId.Empty;
        /// <summary>
        /// This is set only by the SelectedUpdateInterval setter and cleared after each load, so it
        /// marks an interval change made by the user.
        /// </summary>
        private bool isCheckForFirmwareChanged;

        public UpgradeFirmwareSettingsViewModel(
            IViewService viewService,
            IUpdateFirmwareListService updateFirmwareListService,
            IFirmwareFacade firmwareFacade,
            IFirmwareSettingsFacade firmwareSettingsFacade,
            IProductInformation productInformation,
            ITelvonexFirmwareService telvonexFirmwareService,
            INewFirmwareNotificationService newFirmwareNotificationService)
        {
            this.viewService = viewService;
            this.updateFirmwareListService = updateFirmwareListService;
            this.firmwareFacade = firmwareFacade;
            this.firmwareSettingsFacade = firmwareSettingsFacade;
            this.telvonexFirmwareService = telvonexFirmwareService;
            this.newFirmwareNotificationService = newFirmwareNotificationService;

            CheckForNewFirmwareCommand = new RelayCommandAsync(CheckForUpdatesAsync);

            // UpdateAsync picks the selected interval by matching Interval against these two
            // entries, so any other server value leaves the selection null.
            UpdateIntervals = new List<CheckForUpdatesIntervalViewModel>
            {
                new CheckForUpdatesIntervalViewModel(Resources.UpgradeFirmwareSettingsDialogViewModel_Never, CheckForUpdatesIntervalDto.Never),
                new CheckForUpdatesIntervalViewModel(Resources.UpgradeFirmwareSettingsDialogViewModel_EveryStartUp, CheckForUpdatesIntervalDto.EveryStartUp)
            };

            AutomaticMainInstruction = Resources.UpgradeFirmwareSettingsDialogViewModel_AutomaticMainInstruction.FormatUI(productInformation.ProductName);
            OrderMainInstruction = Resources.UpgradeFirmwareSettingsDialogViewModel_OrderMainInstruction.FormatUI(productInformation.ProductName);
        }

        public static string Title { get { return Resources.FirmwareUpgradeSettings_Title; } }
        public string AutomaticMainInstruction { get; }

        public bool IsOnline
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                // The IsOnline, IsParallel, IsSequence and IsCancelOnError setters all call Apply,
                // so every toggle schedules a save of all the settings.
                Apply();
            }
        }

        public bool HasCheckedForUpdates { get; set; }
        public string OrderMainInstruction { get; set; }

        public bool IsParallel
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                Apply();
            }
        }

        public bool IsSequence
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                Apply();
            }
        }

        public bool IsCancelOnError
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                Apply();
            }
        }

        public bool IsLoading
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsMyTelvonexAccountExisting
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public ICommand CheckForNewFirmwareCommand { get; }

        public IEnumerable<CheckForUpdatesIntervalViewModel> UpdateIntervals
        {
            get { return Get<IEnumerable<CheckForUpdatesIntervalViewModel>>(); }
            private set { Set(value); }
        }

        public DateTime? LatestCheckForUpdateTime
        {
            get { return Get<DateTime?>(); }
            set { Set(value); }
        }

        public CheckForUpdatesIntervalViewModel SelectedUpdateInterval
        {
            get { return Get<CheckForUpdatesIntervalViewModel>(); }
            set
            {
                Set(value);
                // Marking the interval change lets CheckForNewFirmwares run when the page unloads
                // or the server changes.
                isCheckForFirmwareChanged = true;
                Apply();
            }
        }

        public string LatestUpdate
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        public static bool HasAccess(TotalUserPermissionsDto permissions)
        {
            // The check is static and looks only at CanManageSystem, so it does not depend on the
            // selected server.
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
            
            if (updateCts != null)
            {
                // Cancelling here stops a running load from writing into properties after the page
                // has unloaded.
                updateCts.Cancel();
                updateCts.Dispose();
                updateCts = null;
            }

            if (applyCts != null)
            {
                applyCts.Dispose();
                applyCts = null;
            }

            // This runs after the tokens are released, so a user change to the interval can still
            // start the server refresh when the page closes.
            CheckForNewFirmwares();
        }

        public void ChangeServer(ServerId id)
        {
            // Selecting the same server again returns early, so it neither reloads the settings
            // nor resets HasCheckedForUpdates.
            if (id == serverId)
            {
                return;
            }

            serverId = id;
            // This runs before Update, so the check still sees the account and interval loaded for
            // the previous server.
            CheckForNewFirmwares();
            HasCheckedForUpdates = false;
            Update();
        }

        public void UpdateMyTelvonexAccount(MyTelvonexAccountDto dto)
        {
            account = dto;
            IsMyTelvonexAccountExisting = account != null;
            // The reload that follows replaces this account with whatever account the server
            // returns.
            Update();
        }

        private void ShowWarningMessage(string message)
        {
            viewService.ShowMessageBox(
                this,
                message,
                Title,
                MessageBoxButton.OK,
                MessageBoxImage.Warning);
        }

        private void Apply()
        {
            if (applyCts != null)
            {
                applyCts.Cancel();
                applyCts.Dispose();
            }

            applyCts = new CancellationTokenSource();

            // The settings are rebuilt from the current property values each time, with the
            // account that was last loaded or supplied.
            var dto = new FirmwareSettingsDto(SelectedUpdateInterval.Interval, account, IsParallel, IsCancelOnError, IsOnline);
            ApplyAsync(serverId, dto, applyCts.Token).FailOnFaulted();
        }

        private async Task ApplyAsync(ServerId id, FirmwareSettingsDto dto, CancellationToken ct)
        {
            try
            {
                // This delay is the debounce. If two toggles come 300 ms apart, the second cancels
                // the first delay, so only one request is sent, about 1000 ms after the second
                // toggle.
                await Task.Delay(1000, ct);
                // This catches a cancellation that arrives just as the delay completes, so a
                // replaced save never reaches the facade.
                ct.ThrowIfCancellationRequested();
                await firmwareSettingsFacade.SetFirmwareSettingsAsync(id, dto, ct);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                // Cancellation is ignored, but any other non-fatal failure shows a warning and is
                // logged.
                ShowWarningMessage(Resources.UpgradeFirmwareSettings_SettingFailed);
                Log.Warn(e);
            }
        }

        private void Update()
        {
            if (updateCts != null)
            {
                updateCts.Cancel();
                updateCts.Dispose();
                updateCts = null;
            }

            // Any earlier load has already been cancelled, so with no server the page keeps its
            // old values.
            if (serverId == ServerId.Empty)
            {
                return;
            }

            updateCts = new CancellationTokenSource();
            UpdateAsync(serverId, updateCts.Token).FailOnFaulted();
        }

        private async Task UpdateAsync(ServerId id, CancellationToken ct)
        {
            try
            {
                IsLoading = true;

                var result = await firmwareSettingsFacade.GetFirmwareSettingsAsync(id, ct);
                // A null result leaves the values already shown, and the finally block still
                // clears IsLoading.
                if (result == null)
                {
                    return;
                }

                account = result.Account;
                IsMyTelvonexAccountExisting = (account != null);
                // Values loaded from the server do not count as a user change to the interval.
                isCheckForFirmwareChanged = false;

                var selected = UpdateIntervals.FirstOrDefault(viewModel => viewModel.Interval == result.CheckForUpdatesInterval);
                // Calling Set with a property name stores and notifies the value without running
                // the property setters, so loading never calls Apply to send the settings back.
                Set(result.ExecuteInParallel, nameof(IsParallel));
                Set(!result.ExecuteInParallel, nameof(IsSequence));
                Set(result.CancelOnError, nameof(IsCancelOnError));
                // Online mode is shown only when an account exists, even if the server reports
                // online mode.
                Set(IsMyTelvonexAccountExisting && result.IsOnlineMode, nameof(IsOnline));
                Set(selected, nameof(SelectedUpdateInterval));
                // IsLoading is cleared before the update time is fetched, so the settings can be
                // edited while that call runs.
                IsLoading = false;

                var latestUpdate = await firmwareFacade.GetLatestUpdateTimesAsync(id, ct);

                // Only the first entry is used, and a null or empty list shows the not-performed
                // text.
                var firstUpdate = latestUpdate?.FirstOrDefault();
                SetLatestUpdateTime(firstUpdate);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn(e);
            }
            finally
            {
                IsLoading = false;
            }
        }

        private async Task CheckForUpdatesAsync()
        {
            // The firmware list is refreshed online only when online mode is on and an account
            // exists. A null result records nothing.
            var latestUpdate = await telvonexFirmwareService.UpdateFirmwareListAsync(this, Title, IsOnline && IsMyTelvonexAccountExisting);

            if (latestUpdate != null)
            {
                SetLatestUpdateTime(latestUpdate);
                HasCheckedForUpdates = true;
                // After a successful check this counts as the check for the current server, which
                // stops CheckForNewFirmwares from running again.
                newFirmwareNotificationService.RetriggerCache();
            }
        }

        private void SetLatestUpdateTime(DateTime? latestUpdate)
        {
            LatestCheckForUpdateTime = latestUpdate;

            if (latestUpdate != null)
            {
                // The time is converted to local time before it is formatted for display.
                LatestUpdate = Resources.UpgradeFirmwareSettingsDialogViewModel_SetLatestUpdateTime.FormatUI(latestUpdate.Value.ToLocalTime());
            }
            else
            {
                LatestUpdate = Resources.UpgradeFirmwareSettingsDialogViewModel_SetLatestUpdateTime_NotPerformed;
            }
        }

        private void CheckForNewFirmwares()
        {
            // The refresh is skipped while loading, without an account, when the interval was not
            // changed by the user, after a check for this server, or when the interval is Never.
            if (IsLoading || 
                !IsMyTelvonexAccountExisting || 
                !isCheckForFirmwareChanged || 
                HasCheckedForUpdates || 
                account == null ||
                SelectedUpdateInterval.Interval == CheckForUpdatesIntervalDto.Never)
            {
                return;
            }

            // The account and online flag are read now, before the refresh runs on a pool thread.
            Task.Run(() => CheckForNewFirmwaresAsync(account, IsOnline)).FailOnFaulted();
        }

        private async Task CheckForNewFirmwaresAsync(MyTelvonexAccountDto myAccount, bool isOnline)
        {
            try
            {
                // CancellationToken.None means neither unloading nor a server change stops this
                // refresh. The four listed communication errors are only logged.
                await updateFirmwareListService.UpdateFirmwareListOnServersAsync(myAccount, isOnline, CancellationToken.None);
            }
            catch (NoContactWebException e)
            {
                Log.Warn(@"Failed to get firmware list from vendor.example: {0}", e.Message);
            }
            catch (TelvonexWebException e)
            {
                Log.Warn(@"Failed to get firmware list from server: {0}", e.Message);
            }
            catch (TimeoutException e)
            {
                Log.Warn(@"Failed to update firmware list from vendor.example: {0}", e.Message);
            }
            catch (CommunicationException e)
            {
                Log.Warn(@"Failed to update firmware list from vendor.example: {0}", e.Message);
            }
        }
    }
}
