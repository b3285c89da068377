/*
 * Shows and edits the software upgrade check settings of the server picked in a server selection
 * control, and lets the user start a check on demand. Selecting a server loads its settings
 * through the settings facade into SelectedUpgradeInterval and the latest-check text. Picking
 * another interval saves it through the same facade after a one-second delay. Loads and saves each
 * own a CancellationTokenSource, and starting a new one cancels the previous one, so only the
 * latest request of each kind takes effect. A manual check runs inside the progress service and
 * then re-reads the settings to refresh the latest check time, which the service's
 * UpgradeCheckPerformed event also updates.
 */
using Telvonex.Core.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using CA.Core.ApplicationSettings;
using CA.Core.FeatureToggling;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Tab;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.Services.SoftwareUpgradeCheck;

namespace Client.Configuration.ConnectedServices.SoftwareUpgradeCheck
{
    [AcsOnly]
    internal class SoftwareUpgradeCheckContainerViewModel : ConnectedServicesConfigurationItemBase
    {
        private readonly IViewService viewService;
        private readonly ISoftwareUpgradeCheckSettingsFacade softwareUpgradeCheckSettingsFacade;
        private readonly ISoftwareUpgradeCheckService softwareUpgradeCheckService;
        private readonly IProgressService progressService;

        /// <summary>
        /// Token source for the pending settings load; Update replaces it, so a load for an earlier
        /// server is cancelled before a new one starts.
        /// </summary>
        private CancellationTokenSource updateCts;
        /// <summary>
        /// Token source for the pending delayed save; Apply cancels and replaces it on every
        /// interval change.
        /// </summary>
        private CancellationTokenSource applyCts;
        /// <summary>
        /// Server whose settings are shown; Empty until one is selected, and kept across unload, so
        /// ChangeServer skips the reload when the same server is selected again.
        /// </summary>
        private ServerId serverId = ServerId.Empty;

        public SoftwareUpgradeCheckContainerViewModel(IConfigServerSelectionControlViewModel serverSelectionControlViewModel,
            IViewService viewService,
            IProductInformation productInformation,
            ISoftwareUpgradeCheckSettingsFacade softwareUpgradeCheckSettingsFacade,
            ISoftwareUpgradeCheckService softwareUpgradeCheckService,
            IProgressService progressService)
        {
            ServerSelectionViewModel = serverSelectionControlViewModel;
            // Hands this item's HasAccess to the selection control as its permission delegate.
            ServerSelectionViewModel.HasPermission = HasAccess;

            this.viewService = viewService;
            this.softwareUpgradeCheckSettingsFacade = softwareUpgradeCheckSettingsFacade;
            this.softwareUpgradeCheckService = softwareUpgradeCheckService;
            this.progressService = progressService;

            // Each UpgradeCheckPerformed event from the service refreshes the shown latest check
            // time through SetLatestUpdateTime.
            this.softwareUpgradeCheckService.UpgradeCheckPerformed += HandleUpgradeCheckPerformed;

            CheckForNewSoftwareVersionCommand = new RelayCommandAsync(CheckForUpdatesAsync);
            // Only two choices are offered; UpdateAsync matches the server's stored interval
            // against these DTO values, and a value that matches neither leaves the selection
            // null.
            UpdateIntervals = new List<CheckForUpgradeIntervalViewModel>
            {
                new CheckForUpgradeIntervalViewModel(Resources.SoftwareUpgradeChecker_Never, CheckForUpgradeIntervalDto.Never),
                new CheckForUpgradeIntervalViewModel(Resources.SoftwareUpgradeChecker_EveryStartUp, CheckForUpgradeIntervalDto.EveryAppStartup)
            };
            AutomaticMainInstruction = Resources.SoftwareUpgradeCheckerSettingsDialogViewModel_AutomaticMainInstruction.FormatUI(productInformation.ProductName);
        }

        public override string HelpIdentifier { get { return string.Empty; } }
        public override string HelpTopic { get { return "t10129864"; } }
        public override string AutomationId { get { return "software_upgrade_config_item"; } }
        public override string Title { get { return Resources.SoftwareUpgradeChecker_Title; } }
        public override string ToolTip { get { return Resources.SoftwareUpgradeCheck_ToolTip; } }
        public override ConfigureItemSortOrder Order { get { return ConfigureItemSortOrder.SoftwareUpgradeChecker; } }
        public IConfigServerSelectionControlViewModel ServerSelectionViewModel
        {
            get { return Get<IConfigServerSelectionControlViewModel>(); }
            private set { Set(value); }
        }

        public string AutomaticMainInstruction { get; }
        /// <summary>
        /// Plain property without change notification; ChangeServer resets it, and it is set after
        /// a manual check that returned a latest update time.
        /// </summary>
        public bool HasCheckedForUpdates { get; set; }
        public bool IsLoading
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public ICommand CheckForNewSoftwareVersionCommand { get; }
        public IEnumerable<CheckForUpgradeIntervalViewModel> UpdateIntervals
        {
            get { return Get<IEnumerable<CheckForUpgradeIntervalViewModel>>(); }
            private set { Set(value); }
        }

        public DateTime? LatestCheckForUpdateTime
        {
            get { return Get<DateTime?>(); }
            set { Set(value); }
        }

        public CheckForUpgradeIntervalViewModel SelectedUpgradeInterval
        {
            get { return Get<CheckForUpgradeIntervalViewModel>(); }
            set
            {
                // Every assignment through this setter, such as a user choice from the bound list,
                // starts a delayed save; UpdateAsync bypasses the setter so that loaded values are
                // not written back.
                Set(value);
                Apply();
            }
        }

        public string LatestUpdate
        {
            get { return Get<string>(); }
            private set { Set(value); }
        }

        /// <summary>
        /// Subscribes to selection changes, then loads the server that is already selected, if any,
        /// since no change event will announce that one.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();
            ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;

            var selectedServerId = ServerSelectionViewModel.SelectedServerId;
            if (selectedServerId != ServerId.Empty)
            {
                ChangeServer(selectedServerId);
            }
        }

        /// <summary>
        /// Stops listening to selection changes, cancels a pending load, and disposes and clears
        /// both token sources.
        /// </summary>
        public override void OnUnloaded()
        {
            base.OnUnloaded();
            ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;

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
        }

        /// <summary>
        /// Returns three objects, the title, tooltip and group, as what this item can be filtered
        /// by.
        /// </summary>
        public override object[] GetFilterableObjects()
        {
            var objects = new List<object>
            {
                Title,
                ToolTip,
                Group
            };
            return objects.ToArray();
        }

        /// <summary>
        /// Access requires CanManageSystem in the user's permissions.
        /// </summary>
        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            return permissions.CanManageSystem;
        }

        private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            ChangeServer(e.SelectedServerId);
        }

        /// <summary>
        /// Ignores a repeat of the current server; otherwise it resets the manual-check flag and
        /// reloads the settings for the new server.
        /// </summary>
        private void ChangeServer(ServerId id)
        {
            if (id == serverId)
            {
                return;
            }

            serverId = id;
            HasCheckedForUpdates = false;

            Update();
        }

        private void HandleUpgradeCheckPerformed(object sender, UpgradeCheckPerformedEventArgs e)
        {
            SetLatestUpdateTime(e.CheckTime);
        }

        private void ShowWarningMessage(string message)
        {
            viewService.ShowMessageBox(this, message, Title, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Cancels a save still waiting in its delay, so choosing intervals in quick succession
        /// sends only the last one; the server id and interval are captured at this point.
        /// </summary>
        private void Apply()
        {
            if (applyCts != null)
            {
                applyCts.Cancel();
                applyCts.Dispose();
            }
            applyCts = new CancellationTokenSource();

            ApplyAsync(serverId, SelectedUpgradeInterval.Interval, applyCts.Token).FailOnFaulted();
        }

        /// <summary>
        /// Waits one second before saving, which gives a following Apply time to cancel this call;
        /// cancellation ends silently, while other non-fatal errors show a warning and are logged.
        /// </summary>
        private async Task ApplyAsync(ServerId id, CheckForUpgradeIntervalDto dto, CancellationToken ct)
        {
            try
            {
                await Task.Delay(1000, ct);
                // Covers a cancellation that arrives after the delay has completed but before the
                // save starts.
                ct.ThrowIfCancellationRequested();

                await softwareUpgradeCheckSettingsFacade.SetSoftwareUpgradeSettingsAsync(id, dto, ct);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                ShowWarningMessage(Resources.SoftwareUpgradeCheckerSettings_SettingFailed);
                Log.Warn(ex);
            }
        }

        /// <summary>
        /// Cancels any running load first; with no server selected nothing new is loaded and the
        /// previous values stay shown.
        /// </summary>
        private void Update()
        {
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

        /// <summary>
        /// Loads the server's settings, selects the matching interval and formats the latest check
        /// time; the finally block clears IsLoading, so it also resets on cancellation or error.
        /// </summary>
        private async Task UpdateAsync(ServerId id, CancellationToken ct)
        {
            try
            {
                IsLoading = true;
                var currentSettings = await softwareUpgradeCheckSettingsFacade.GetSoftwareUpgradeSettingsAsync(id, ct);
                var selectedInterval = UpdateIntervals
                    .FirstOrDefault(viewModel => viewModel.Interval == currentSettings.CheckForUpgradeInterval);
                // Calling Set with the property name updates the selection without the setter's
                // Apply, so loading does not trigger a save.
                Set(selectedInterval, nameof(SelectedUpgradeInterval));
                IsLoading = false;
                SetLatestUpdateTime(currentSettings.LatestUpdate);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn(ex);
            }
            finally 
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Runs the manual check inside a progress display, then reads the settings again because
        /// the latest check time comes from them.
        /// </summary>
        private Task CheckForUpdatesAsync()
        {
            return progressService.ShowProgressAsync(this, async (progress, ct) =>
            {
                progress.Title = Title;
                progress.Message = Resources.SoftwareUpgradeCheckerSettings_Retrieving_Message;
                progress.AddErrorMessage<Exception>(Resources.SoftwareUpgradeCheckerSettings_Retrieving_Failed);
                
                var isCompleted = await softwareUpgradeCheckService.CheckForUpdatesAsync(serverId, ct);
                // A check that did not complete hides the progress and shows an information box,
                // but the settings are still re-read below.
                if (!isCompleted)
                {
                    progress.Hide();
                    viewService.ShowMessageBox(this, Resources.SoftwareUpgradeCheckerSettings_Retrieving_Failed, Title, MessageBoxButton.OK, MessageBoxImage.Information);
                }
                
                // Uses CancellationToken.None, so this read is not tied to the progress token ct.
                var latestSettings = await softwareUpgradeCheckSettingsFacade.GetSoftwareUpgradeSettingsAsync(serverId, CancellationToken.None);
                // When the server reports no latest update, the shown time and
                // HasCheckedForUpdates are left unchanged.
                if (latestSettings.LatestUpdate.HasValue)
                {
                    SetLatestUpdateTime(latestSettings.LatestUpdate);
                    HasCheckedForUpdates = true;
                }
            });
        }

        /// <summary>
        /// Stores the raw time and builds the display text from its local-time form; null yields
        /// the not-performed text instead.
        /// </summary>
        private void SetLatestUpdateTime(DateTime? latestUpdate)
        {
            LatestCheckForUpdateTime = latestUpdate;
            if (latestUpdate.HasValue)
            {
                LatestUpdate = Resources.SoftwareUpgradeCheckerSettingsDialogViewModel_SetLatestUpdateTime.FormatUI(latestUpdate.Value.ToLocalTime());
            }
            else
            {
                LatestUpdate = Resources.SoftwareUpgradeCheckerSettingsDialogViewModel_SetLatestUpdateTime_NotPerformed;
            }
        }
    }
}
