/*
 * A configuration page that shows and edits the software upgrade check settings of the server
 * chosen in a server selector. On load it follows selection changes and reads that server's
 * interval and last check time. Choosing an interval saves it after a one-second delay, and a
 * command runs an on-demand check behind a progress display. Loads and saves each keep their own
 * cancellation source, so a newer request cancels the older one. The shown check time is also
 * refreshed whenever the upgrade check service raises its event.
 */
using Client.Configuration.ConnectedServices.SoftwareUpgradeCheck;
using Client.Configuration.Tab;
using Telvonex.Core.DependencyInjection;
namespace Client.Configuration.SolmeBex.SoftwareUpgradeCheck
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using CA.Core.ApplicationSettings;
    using CA.Core.FeatureToggling;
    using Client.Common.UI.Controls.ServerSelection;
    using Client.Configuration.SoftwareUpgradeCheck;
    using Client.Configuration.Workspace;
    using Client.Properties;
    using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
    using WindowsClientApi.Services.SoftwareUpgradeCheck;
    using global::System.Windows;

    [AcsOnly]
    internal class SoftwareUpgradeCheckContainerViewModel : ConnectedServicesConfigurationItemBase
    {
        private readonly IViewService viewService;
        private readonly ISoftwareUpgradeCheckSettingsFacade softwareUpgradeCheckSettingsFacade;
        private readonly ISoftwareUpgradeCheckService softwareUpgradeCheckService;
        private readonly IProgressService progressService;

        /// <summary>
        /// Cancels the load that is running. It is replaced on each Update and cleared on unload.
        /// </summary>
        private CancellationTokenSource updateCts;
        /// <summary>
        /// Cancels the pending delayed save, so only the last selection made within the delay is
        /// written.
        /// </summary>
        private CancellationTokenSource applyCts;
        /// <summary>
        /// The server whose settings are shown. It stays Empty until a server is selected, and
        /// Update loads nothing while it is Empty.
        /// </summary>
        private ServerId serverId = ServerId.Empty;

        public SoftwareUpgradeCheckContainerViewModel(
            IConfigServerSelectionControlViewModel serverSelectionControlViewModel,
            IViewService viewService,
            IProductInformation productInformation,
            ISoftwareUpgradeCheckSettingsFacade softwareUpgradeCheckSettingsFacade,
            ISoftwareUpgradeCheckService softwareUpgradeCheckService,
            IProgressService progressService)
        {
            ServerSelectionViewModel = serverSelectionControlViewModel;
            // Passes this page's HasAccess rule to the selector as its permission check.
            ServerSelectionViewModel.HasPermission = HasAccess;
            this.viewService = viewService;
            this.softwareUpgradeCheckSettingsFacade = softwareUpgradeCheckSettingsFacade;
            this.softwareUpgradeCheckService = softwareUpgradeCheckService;
            this.progressService = progressService;

            // This is subscribed in the constructor, while the selection event is added and
            // removed with load and unload. Checks started elsewhere therefore also update the
            // shown time.
            this.softwareUpgradeCheckService.UpgradeCheckPerformed += HandleUpgradeCheckPerformed;

            CheckForNewSoftwareVersionCommand = new RelayCommandAsync(CheckForUpdatesAsync);

            // Only two choices are offered. UpdateAsync matches the server's interval against this
            // list, so an interval not listed leaves the selection null.
            UpdateIntervals = new List<CheckForUpgradeIntervalViewModel>
            {
                new CheckForUpgradeIntervalViewModel(Resources.SoftwareUpgradeChecker_Never, CheckForUpgradeIntervalDto.Never),
                new CheckForUpgradeIntervalViewModel(Resources.SoftwareUpgradeChecker_EveryStartUp, CheckForUpgradeIntervalDto.EveryProgramStart)
            };

            AutomaticMainInstruction = Resources.SoftwareUpgradeCheckerSettingsDialogViewModel_AutomaticMainInstruction.FormatUI(productInformation.ProductName); ;
        }

        public override string HelpIdentifier => string.Empty;

        public override string Title => Resources.SoftwareUpgradeChecker_Title;

        public override string ToolTip => Resources.SoftwareUpgradeCheck_ToolTip;

        public override ConfigureItemSortOrder Order => ConfigureItemSortOrder.SoftwareUpgradeChecker;

        public IConfigServerSelectionControlViewModel ServerSelectionViewModel
        {
            get => Get<IConfigServerSelectionControlViewModel>(nameof(ServerSelectionViewModel));

            private set => Set(value, nameof(ServerSelectionViewModel));
        }

        public string AutomaticMainInstruction { get; }

        public bool HasCheckedForUpdates { get; set; }

        public bool IsLoading
        {
            get => Get<bool>(nameof(IsLoading));

            set => Set(value, nameof(IsLoading));
        }

        public ICommand CheckForNewSoftwareVersionCommand { get; }

        public IEnumerable<CheckForUpgradeIntervalViewModel> UpdateIntervals
        {
            get => Get<IEnumerable<CheckForUpgradeIntervalViewModel>>(nameof(UpdateIntervals));

            private set => Set(value, nameof(UpdateIntervals));
        }

        public DateTime? LatestCheckForUpdateTime
        {
            get => Get<DateTime?>(nameof(LatestCheckForUpdateTime));

            set => Set(value, nameof(LatestCheckForUpdateTime));
        }

        public CheckForUpgradeIntervalViewModel SelectedUpgradeInterval
        {
            get => Get<CheckForUpgradeIntervalViewModel>(nameof(SelectedUpgradeInterval));

            set
            {
                // Every assignment through this setter triggers a save. UpdateAsync calls Set
                // directly so it can show the server's value without writing it back.
                Set(value, nameof(SelectedUpgradeInterval));
                Apply();
            }
        }

        public string LatestUpdate
        {
            get => Get<string>(nameof(LatestUpdate));

            private set => Set(value, nameof(LatestUpdate));
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // The handler is added on each load and removed on unload, so it is never attached
            // twice.
            ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;

            var selectedServerId = ServerSelectionViewModel.SelectedServerId;

            // With no server selected, nothing is loaded yet. A later selection change starts the
            // load.
            if (selectedServerId != ServerId.Empty)
            {
                ChangeServer(selectedServerId);
            }
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;

            // Cancels a load that is still running, so it stops writing into the page after
            // unload.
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

        public override object[] GetFilterableObjects()
        {
            var objects = new List<object>
            {
                Title,
                ToolTip,
                Group,
            };

            return objects.ToArray();
        }

        public override bool HasAccess(TotalUserPermissionsDto permissions) => permissions.CanManageSystem;

        private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            ChangeServer(e.SelectedServerId);
        }

        private void ChangeServer(ServerId id)
        {
            // Selecting the server that is already shown does not reload it.
            if (id == serverId)
            {
                return;
            }

            serverId = id;
            // Clears the manual-check flag, which only CheckForUpdatesAsync sets, so it does not
            // carry over to the new server.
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
        /// Debounces saves. Each call cancels the previous pending save and starts a new one with
        /// the current server and interval. For example, picking Never and then EveryProgramStart
        /// within one second cancels the first save, so only EveryProgramStart is written.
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

        private async Task ApplyAsync(ServerId id, CheckForUpgradeIntervalDto dto, CancellationToken ct)
        {
            try
            {
                // A newer selection cancels this save during the one-second wait. The cancellation
                // then ends quietly in the empty catch below.
                await Task.Delay(1000, ct);

                // Catches a cancel that arrives just as the delay completes, before the save
                // starts.
                ct.ThrowIfCancellationRequested();

                await softwareUpgradeCheckSettingsFacade.SetSoftwareUpgradeSettingsAsync(id, dto, ct);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // Other failures show a warning and are logged. The selection on screen is left as
                // the user chose it.
                ShowWarningMessage(Resources.SoftwareUpgradeCheckerSettings_SettingFailed);
                Log.Warn(ex);
            }
        }

        private void Update()
        {
            // The previous load is cancelled before anything else, so results for an earlier
            // server cannot overwrite the current one. With no server selected, the method only
            // cancels.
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

        private async Task UpdateAsync(ServerId id, CancellationToken ct)
        {
            try
            {
                IsLoading = true;
                var result = await softwareUpgradeCheckSettingsFacade.GetSoftwareUpgradeSettingsAsync(id, ct);

                // Uses Set instead of the property setter, so showing the stored interval does not
                // call Apply and save it again. An interval with no match gives null.
                Set(UpdateIntervals.FirstOrDefault(viewModel => viewModel.Interval == result.CheckForUpgradeInterval), nameof(SelectedUpgradeInterval));

                IsLoading = false;
                SetLatestUpdateTime(result.LatestUpdate);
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
                // Also clears the loading flag after a cancellation or a logged failure.
                IsLoading = false;
            }
        }

        /// <summary>
        /// Runs a check on the selected server behind a progress display, and any exception maps to
        /// the failure message registered below. Whether the check succeeded or not, the settings
        /// are then read again to show the latest check time.
        /// </summary>
        private Task CheckForUpdatesAsync() => progressService.ShowProgressAsync(
            this,
            async (progress, ct) =>
            {
                progress.Title = Title;
                progress.Message = Resources.SoftwareUpgradeCheckerSettings_Retrieving_Message;
                progress.AddErrorMessage<Exception>(Resources.SoftwareUpgradeCheckerSettings_Retrieving_Failed);

                var success = await softwareUpgradeCheckService.CheckForUpdatesAsync(serverId, ct);

                if (!success)
                {
                    // On failure, the progress display is hidden before the message box appears.
                    // Execution still goes on to re-read the settings.
                    progress.Hide();
                    viewService.ShowMessageBox(this, Resources.SoftwareUpgradeCheckerSettings_Retrieving_Failed, Title, MessageBoxButton.OK, MessageBoxImage.Information);
                }

                // This read uses CancellationToken.None, so it is not tied to the progress token
                // ct.
                var result = await softwareUpgradeCheckSettingsFacade.GetSoftwareUpgradeSettingsAsync(serverId, CancellationToken.None);

                // A null time leaves the shown time and the manual-check flag unchanged.
                if (result.LatestUpdate != null)
                {
                    SetLatestUpdateTime(result.LatestUpdate);
                    HasCheckedForUpdates = true;
                }
            });

        /// <summary>
        /// Keeps the raw time and its display text in step. The time is converted to local time for
        /// display, and null shows the not-performed text.
        /// </summary>
        private void SetLatestUpdateTime(DateTime? latestUpdate)
        {
            LatestCheckForUpdateTime = latestUpdate;

            LatestUpdate = latestUpdate.HasValue
                ? Resources.SoftwareUpgradeCheckerSettingsDialogViewModel_SetLatestUpdateTime.FormatUI(latestUpdate.Value.ToLocalTime())
                : Resources.SoftwareUpgradeCheckerSettingsDialogViewModel_SetLatestUpdateTime_NotPerformed;
        }
    }
}
