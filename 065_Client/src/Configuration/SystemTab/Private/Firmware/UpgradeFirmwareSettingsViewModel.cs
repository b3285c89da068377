/*
 * Edits the firmware upgrade settings for the current server: the update check interval, parallel
 * or sequential upgrade, cancel on error and online mode. LoadSettingsAsync fills the bound
 * properties and copies each value into a current* snapshot field. IsSettingsChanged compares the
 * properties with the snapshot, Cancel copies the snapshot back, and Set saves the edits and then
 * moves the snapshot forward. Saving first goes through CheckForNewFirmwaresAsync, which may ask
 * for an account and start a firmware list update when automatic checks are switched on for the
 * first time. A manual check opens the firmware list update and records the time it returns.
 */
using System;
using CA.Core.Properties;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CA.Core.ApplicationSettings;
using Client.Common.Firmware;
using Client.Properties;
using WindowsClientApi.Common.MyTelvonex.Dtos;
using WindowsClientApi.DeviceHandling.Firmware;
using WindowsClientApi.DeviceHandling.Firmware.Dtos;
using Resources = Client.Properties.Resources;

namespace Client.Configuration.SystemTab.Private.Firmware
{
    internal class UpgradeFirmwareSettingsViewModel : DialogViewModelBase, IUpgradeFirmwareSettingsViewModel
    {
        private readonly IServerInformationService serverInformationService;
        private readonly IServerSelectionService serverSelectionService;
        private readonly ITelvonexFirmwareService telvonexFirmwareService;
        private readonly INewFirmwareNotificationService newFirmwareNotificationService;
        private readonly IFirmwareSettingsFacade firmwareSettingsFacade;
        private readonly IUpdateFirmwareListService updateFirmwareListService;
        /// <summary>
        /// Resolved only on first use of Value, which happens only on the account prompt and
        /// identity paths taken while saving.
        /// </summary>
        private readonly Lazy<IFirmwareSettingsService> firmwareSettingsService;
        private readonly IEnableAutomaticNotificationService enableAutomaticNotificationService;
        private readonly IFirmwareFacade firmwareFacade;

        /// <summary>
        /// Snapshot of the last loaded or saved values; IsSettingsChanged compares the bound
        /// properties against these, and CancelFirmwareSettings resets the properties to them.
        /// </summary>
        private bool currentIsParallell;
        private bool currentIsSequence;
        private bool currentCancelOnError;

        private bool currentIsOnline;

        private CheckForUpdatesIntervalViewModel currentCheckForUpdatesInterval;
        /// <summary>
        /// Account read with the settings at load; it goes into every saved DTO, where the prompt
        /// may replace a null account.
        /// </summary>
        private MyTelvonexAccountDto myTelvonexAccount;

        public UpgradeFirmwareSettingsViewModel(IServerInformationService serverInformationService,
            IProductInformation productInformation, IServerSelectionService serverSelectionService,
            ITelvonexFirmwareService telvonexFirmwareService, INewFirmwareNotificationService newFirmwareNotificationService,
            IFirmwareSettingsFacade firmwareSettingsFacade, IUpdateFirmwareListService updateFirmwareListService, Lazy<IFirmwareSettingsService> firmwareSettingsService, IEnableAutomaticNotificationService enableAutomaticNotificationService, IFirmwareFacade firmwareFacade)
        {
            this.serverInformationService = serverInformationService;
            this.serverSelectionService = serverSelectionService;
            this.telvonexFirmwareService = telvonexFirmwareService;
            this.newFirmwareNotificationService = newFirmwareNotificationService;
            this.firmwareSettingsFacade = firmwareSettingsFacade;
            this.updateFirmwareListService = updateFirmwareListService;
            this.firmwareSettingsService = firmwareSettingsService;
            this.enableAutomaticNotificationService = enableAutomaticNotificationService;
            this.firmwareFacade = firmwareFacade;
            // Set and the manual check run asynchronously through RelayCommandAsync; Cancel only
            // resets fields and runs synchronously.
            CancelCommand = new RelayCommand(CancelFirmwareSettings);
            SetCommand = new RelayCommandAsync(SetFirmwareSettingsAsync);
            CheckForNewFirmwareCommand = new RelayCommandAsync(CheckForUpdatesAsync);

            AutomaticMainInstruction =
                Resources.UpgradeFirmwareSettingsDialogViewModel_AutomaticMainInstruction.FormatUI(
                    productInformation.ProductName);
            OrderMainInstruction =
                Resources.UpgradeFirmwareSettingsDialogViewModel_OrderMainInstruction.FormatUI(
                    productInformation.ProductName);
        }

        public string AutomaticMainInstruction { get; private set; }

        /// <summary>
        /// Set after a manual check returns a time; once true, saving skips the account prompt and
        /// the list update in CheckForNewFirmwaresAsync.
        /// </summary>
        public bool HasCheckedForUpdates { get; set; }
        public string OrderMainInstruction { get; set; }

        /// <summary>
        /// Each editable setter raises change notification for all properties, so bindings on the
        /// computed IsSettingsChanged refresh as well.
        /// </summary>
        public bool IsParallel
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Set at load as the opposite of ExecuteInParallel, but only IsParallel goes into the
        /// saved DTO; IsSequence takes part only in change detection and cancel.
        /// </summary>
        public bool IsSequence
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        public bool IsCancelOnError
        {
            get { return Get<bool>(); }
            set
            {
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        public bool IsOnline
        {
            get { return Get<bool>(); }
            set { Set(value); NotifyAllPropertiesChanged(); }
        }

        public IEnumerable<CheckForUpdatesIntervalViewModel> UpdateIntervals
        {
            get { return Get<IEnumerable<CheckForUpdatesIntervalViewModel>>(); }
            set
            {
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        public CheckForUpdatesIntervalViewModel SelectedUpdateInterval
        {
            get { return Get<CheckForUpdatesIntervalViewModel>(); }
            set
            {
                Set(value);
                NotifyAllPropertiesChanged();
            }
        }

        public DateTime? LatestCheckForUpdateTime
        {
            get { return Get<DateTime?>(); }
            set { Set(value); }
        }

        public string LatestUpdate
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// False whenever either interval is null, which covers a failed load. Example: loaded with
        /// ExecuteInParallel true, the user clears IsParallel, so currentIsParallell true differs
        /// from false and this returns true until Set or Cancel.
        /// </summary>
        public bool IsSettingsChanged
        {
            get
            {
                if (currentCheckForUpdatesInterval == null || SelectedUpdateInterval == null)
                {
                    return false;
                }

                return currentIsParallell != IsParallel || currentIsSequence != IsSequence ||
                       currentCancelOnError != IsCancelOnError ||
                       currentCheckForUpdatesInterval.Interval != SelectedUpdateInterval.Interval || currentIsOnline != IsOnline;
            }
        }

        public bool IsSavingSettings
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public ICommand CancelCommand { get; private set; }
        public ICommand SetCommand { get; private set; }
        public ICommand CheckForNewFirmwareCommand { get; private set; }

        public async Task LoadSettingsAsync()
        {
            try
            {
                // Both requests start before either is awaited, so they run concurrently.
                var firmwareTask =
                    firmwareSettingsFacade.GetFirmwareSettingsAsync(ServerId.CurrentOrBroadcast, CancellationToken.None);
                Task<IEnumerable<DateTime?>> latestUpdateTimeTask = this.firmwareFacade.GetLatestUpdateTimesAsync(ServerId.CurrentOrBroadcast);
                var firmware = await firmwareTask;
                // Only the first returned time is used; it feeds both the LatestUpdate text and
                // LatestCheckForUpdateTime.
                DateTime? latestChecked = (await latestUpdateTimeTask).First();
                SetLatestUpdateTime(latestChecked);

                UpdateIntervals = GetCheckForUpdatesIntervalViewModels();
                // Null if the stored interval is neither Never nor EveryStartup. That leaves
                // IsSettingsChanged false until the user picks an interval.
                SelectedUpdateInterval =
                    UpdateIntervals.FirstOrDefault(
                        viewModel => viewModel.Interval == firmware.CheckForUpdatesInterval);
                currentCheckForUpdatesInterval = SelectedUpdateInterval;

                IsParallel = firmware.ExecuteInParallel;
                currentIsParallell = IsParallel;

                IsSequence = !firmware.ExecuteInParallel;
                currentIsSequence = IsSequence;

                IsCancelOnError = firmware.CancelOnError;
                currentCancelOnError = IsCancelOnError;

                LatestCheckForUpdateTime = latestChecked;

                myTelvonexAccount = firmware.Account;

                IsOnline = firmware.IsOnlineMode;

                currentIsOnline = IsOnline;

                NotifyAllPropertiesChanged();
            }
            catch (CommunicationException exception)
            {
                // A communication failure is only logged, and the properties and snapshot keep
                // their previous values; after a failed first load both intervals stay null, so
                // Set saves nothing.
                Log.Warn(exception);
            }
        }

        private async Task CheckForUpdatesAsync()
        {
            var selectedServer = this.serverInformationService.TryGetServerInformation(this.serverSelectionService.SelectedServerId).Name;

            // The server name appears in the dialog title only when more than one server is known.
            var dialogTitle = this.serverInformationService.HasMoreThanOneServer
                ? Resources.FirmwareUpgradeSettings_MultiServer_Title.FormatUI(selectedServer)
                : Resources.FirmwareUpgradeSettings_Title;
            var result = await this.telvonexFirmwareService.UpdateFirmwareListAsync(this, dialogTitle, IsOnline);
            // A null result leaves the time, HasCheckedForUpdates and the notification cache
            // untouched.
            if(result != null)
            {
                this.SetLatestUpdateTime(result);
                this.HasCheckedForUpdates = true;
                this.newFirmwareNotificationService.RetriggerCache();
            }
        }
        
        private void SetLatestUpdateTime(DateTime? latestUpdate)
        {
            LatestCheckForUpdateTime = latestUpdate;
            // A time is shown converted to local time; a null time shows the not performed text
            // instead.
            if (latestUpdate.HasValue)
            {
                LatestUpdate = Resources.UpgradeFirmwareSettingsDialogViewModel_SetLatestUpdateTime.FormatUI(
                    latestUpdate.Value.ToLocalTime());
            }
            else
            {
                LatestUpdate =
                    Resources.UpgradeFirmwareSettingsDialogViewModel_SetLatestUpdateTime_NotPerformed;
            }
        }

        private static IEnumerable<CheckForUpdatesIntervalViewModel> GetCheckForUpdatesIntervalViewModels()
        {
            // A new list is built on each call; only Never and EveryStartup are offered, so any
            // other stored interval has no matching item.
            return new List<CheckForUpdatesIntervalViewModel>
            {
                new CheckForUpdatesIntervalViewModel(Resources.UpgradeFirmwareSettingsDialogViewModel_Never, CheckForUpdatesIntervalDto.Never),
                new CheckForUpdatesIntervalViewModel(Resources.UpgradeFirmwareSettingsDialogViewModel_EveryStartUp, CheckForUpdatesIntervalDto.EveryStartup)
            };
        }

        private void CancelFirmwareSettings()
        {
            Log.Info("ControlEvent - Cancel Firmware Settings");

            // Only resets the bound values to the snapshot; nothing is sent to the server.
            IsParallel = currentIsParallell;
            IsSequence = currentIsSequence;
            IsCancelOnError = currentCancelOnError;
            SelectedUpdateInterval = currentCheckForUpdatesInterval;
            IsOnline = currentIsOnline;
        }

        private async Task SetFirmwareSettingsAsync()
        {
            Log.Info("ControlEvent - Set Firmware Settings");

            // Without a selected interval nothing is saved, which happens when the load failed or
            // the stored interval matched no option.
            if (SelectedUpdateInterval == null)
            {
                return;
            }

            IsSavingSettings = true;

            // The DTO takes the edited values and the loaded account; CheckForNewFirmwaresAsync
            // may fill in Account before the DTO is saved.
            var firmwareSettings = new FirmwareSettingsDto(SelectedUpdateInterval.Interval, myTelvonexAccount, IsParallel,
                IsCancelOnError, IsOnline);

            var success = await CheckForNewFirmwaresAsync(firmwareSettings);
            if (!success)
            {
                // Only the interval and online mode are rolled back; parallel and cancel-on-error
                // edits stay pending, so IsSettingsChanged may still be true.
                SelectedUpdateInterval = currentCheckForUpdatesInterval;
                IsOnline = currentIsOnline;
                IsSavingSettings = false;
                NotifyAllPropertiesChanged();
                return;
            }

            try
            {
                await
                    firmwareSettingsFacade.SetFirmwareSettingsAsync(ServerId.CurrentOrBroadcast, firmwareSettings,
                        CancellationToken.None);
                // The snapshot moves only after the save returns, so after a
                // CommunicationException the edits stay pending and IsSettingsChanged keeps
                // reporting them.
                currentIsParallell = IsParallel;
                currentIsSequence = IsSequence;
                currentCancelOnError = IsCancelOnError;
                currentCheckForUpdatesInterval = SelectedUpdateInterval;
                currentIsOnline = IsOnline;
                // Receives the settings as saved, including any account added by the prompt.
                this.enableAutomaticNotificationService.CheckIfNotificationShouldBeRemoved(firmwareSettings);
            }
            catch (CommunicationException exception)
            {
                Log.Warn(exception);
            }
            finally
            {
                IsSavingSettings = false;
            }

            NotifyAllPropertiesChanged();
        }

        private async Task<bool> CheckForNewFirmwaresAsync(FirmwareSettingsDto firmwareSettings)
        {
            // Applies only when the saved interval changes from Never to an automatic one and no
            // manual check has run on this view model. Example: saved Never, selected EveryStartup
            // and HasCheckedForUpdates false, so the prompt may open; any other combination
            // returns true at once.
            if (currentCheckForUpdatesInterval?.Interval == CheckForUpdatesIntervalDto.Never &&
                SelectedUpdateInterval.Interval != CheckForUpdatesIntervalDto.Never && !HasCheckedForUpdates)
            {
                await PromptForMyTelvonexAsync(firmwareSettings);
                if (IsOnline && firmwareSettings.Account == null)
                {
                    // Online mode needs an account; if the prompt leaves none, the save is
                    // abandoned and the caller rolls back.
                    return false;
                }

                // In offline mode the account may still be null here, so it is tested with the cache check.
                // The list is fetched only when nothing is cached.
                if (firmwareSettings.Account != null && !this.updateFirmwareListService.HasCachedFirmwares())
                {
                    // The identity is set with the same account before the list update is started.
                    await this.firmwareSettingsService.Value.SetTelvonexIdentityAsync(firmwareSettings.Account);

                    try
                    {
                        // The update is started and not awaited here, so saving continues without
                        // waiting for the list.
                        this.updateFirmwareListService.UpdateFirmwareListOnServersAsync(firmwareSettings.Account, false, CancellationToken.None).FailOnFaulted();
                    }
                    catch (Telvonex.Web.NoContactWebException exception)
                    {
                        Log.Warn("Failed to get firmware list from firmware-portal.example: {0}", exception.Message);
                    }
                    catch (Telvonex.Web.TelvonexWebException exception)
                    {
                        Log.Warn("Failed to get firmware list from server: {0}", exception.Message);
                    }
                    catch (TimeoutException exception)
                    {
                        Log.Warn("Failed to update firmware list from firmware-portal.example: {0}", exception.Message);
                    }
                    catch (CommunicationException exception)
                    {
                        Log.Warn("Failed to update firmware list from firmware-portal.example: {0}", exception.Message);
                    }
                }
            }

            return true;
        }

        private async Task PromptForMyTelvonexAsync(FirmwareSettingsDto firmwareSettings)
        {
            // The dialog opens only in online mode with no account; its result is written into the
            // passed DTO, which SetFirmwareSettingsAsync then saves.
            if (IsOnline && firmwareSettings.Account == null)
            {
                firmwareSettings.Account = await firmwareSettingsService.Value.ShowMyTelvonexAccountDialogAsync(null);
            }
        }
    }
}
