/*
 * Settings page for the automatic program upgrade check on the server chosen in its server
 * selector. Loading the page or changing the selection loads that server's interval and last check
 * time; picking an interval writes it back after a one-second pause, and a newer pick cancels an
 * older pending one. The manual check command runs the service's check inside a progress dialog,
 * then reloads the settings to show the stored check time, and the page also updates whenever the
 * service reports a completed check. Each of the two cancellation sources ends the previous run of
 * its own operation when a new one starts.
 */
using Client.Configuration.SolmeBex.SoftwareUpgradeCheck;
using Client.Configuration.Tab;
using Telvonex.Core.DependencyInjection;
using System.Threading;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using CA.Core.ApplicationSettings;
using CA.Core.FeatureToggling;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Workspace;
using Client.Properties;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.Services.ProgramUpgradeCheck;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Client.Configuration.ProgramUpgradeCheck;

namespace Client.Configuration.SolmeBex.ProgramUpgradeCheck
{
    [AcsOnly]
    internal class ProgramUpgradeCheckContainerViewModel : ConnectedServicesConfigurationItemBase
    {
        private readonly IViewService viewService;
        private readonly IProgramUpgradeCheckSettingsFacade programUpgradeCheckSettingsFacade;
        private readonly IProgramUpgradeCheckService programUpgradeCheckService;
        private readonly IProgressService progressService;

        /// <summary>
        /// Cancels the pending settings load when the server changes or the page unloads.
        /// </summary>
        private CancellationTokenSource updateCts;
        /// <summary>
        /// Cancels a pending interval write when a newer interval is picked.
        /// </summary>
        private CancellationTokenSource applyCts;
        /// <summary>
        /// Starts as Empty, so the first non-empty server passed to ChangeServer always triggers a
        /// load.
        /// </summary>
        private ServerId serverId = ServerId.Empty;

        public ProgramUpgradeCheckContainerViewModel(
            IConfigServerSelectionControlViewModel serverSelectionControlViewModel,
            IViewService viewService,
            IProductInformation productInformation,
            IProgramUpgradeCheckSettingsFacade programUpgradeCheckSettingsFacade,
            IProgramUpgradeCheckService programUpgradeCheckService,
            IProgressService progressService)
        {
            ServerSelectionViewModel = serverSelectionControlViewModel;
            // The selector is handed the same permission rule this page uses, which requires
            // CanManageSystem.
            ServerSelectionViewModel.HasPermission = HasAccess;

            this.viewService = viewService;
            this.programUpgradeCheckSettingsFacade = programUpgradeCheckSettingsFacade;
            this.programUpgradeCheckService = programUpgradeCheckService;
            this.progressService = progressService;

            // The service reports checks started from any path, including automatic ones, so the
            // shown time stays current while this view model exists.
            programUpgradeCheckService.UpgradeCheckPerformed += HandleUpgradeCheckPerformed;

            CheckForNewProgramVersionCommand = new RelayCommandAsync(CheckForUpdatesAsync);

            // Only these two intervals can be selected; a server value matching neither leaves
            // SelectedUpgradeInterval null after loading.
            UpdateIntervals = new List<CheckForUpgradeIntervalViewModel>
            {
                new CheckForUpgradeIntervalViewModel(
                    Resources.ProgramUpgradeChecker_Never, CheckForUpgradeIntervalDto.Never),
                new CheckForUpgradeIntervalViewModel(
                    Resources.ProgramUpgradeChecker_EveryStartUp, CheckForUpgradeIntervalDto.EveryStartup)
            };

            AutomaticMainInstruction = Resources.ProgramUpgradeCheckerSettingsDialogViewModel_AutomaticMainInstruction
                .FormatUI(productInformation.ProductName);
        }

        /// <summary>
        /// No help topic is linked to this page.
        /// </summary>
        public override string HelpIdentifier => string.Empty;

        public IConfigServerSelectionControlViewModel ServerSelectionViewModel
        {
            get => Get<IConfigServerSelectionControlViewModel>();
            private set => Set(value);
        }

        public override string Title => Resources.ProgramUpgradeChecker_Title;

        public override string ToolTip => Resources.ProgramUpgradeCheck_ToolTip;

        public string AutomaticMainInstruction { get; }

        public bool HasCheckedForUpdates { get; set; }

        public bool IsLoading
        {
            get => Get<bool>();
            set => Set(value);
        }

        public override ConfigureItemSortOrder Order => ConfigureItemSortOrder.ProgramUpgradeChecker;

        public ICommand CheckForNewProgramVersionCommand { get; }

        public IEnumerable<CheckForUpgradeIntervalViewModel> UpdateIntervals
        {
            get => Get<IEnumerable<CheckForUpgradeIntervalViewModel>>();
            private set => Set(value);
        }

        public DateTime? LatestCheckForUpdateTime
        {
            get => Get<DateTime?>();
            set => Set(value);
        }

        /// <summary>
        /// Every assignment through this setter, including one from UI binding, schedules a write
        /// to the server; loading from the server bypasses it.
        /// </summary>
        public CheckForUpgradeIntervalViewModel SelectedUpgradeInterval
        {
            get => Get<CheckForUpgradeIntervalViewModel>();
            set
            {
                Set(value);
                Apply();
            }
        }

        public string LatestUpdate
        {
            get => Get<string>();
            private set => Set(value);
        }

        public override void OnLoaded()
        {
            base.OnLoaded();

            // Subscribed on load and removed on unload, so selection changes are only followed
            // while the page is shown.
            ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;

            var selectedServerId = ServerSelectionViewModel.SelectedServerId;
            // Covers a server that was already selected before the page loaded, since no change
            // event will arrive for it.
            if (selectedServerId != ServerId.Empty)
            {
                ChangeServer(selectedServerId);
            }
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;

            // Cancelling stops a running load so its late result cannot overwrite the page after
            // unloading.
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
        /// Provides the texts the configuration search can match this page against.
        /// </summary>
        public override object[] GetFilterableObjects()
        {
            var result = new List<object> { Title, ToolTip, Group };

            return result.ToArray();
        }

        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            return permissions.CanManageSystem;
        }

        private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            ChangeServer(e.SelectedServerId);
        }

        private void ChangeServer(ServerId id)
        {
            // Selecting the current server again does not reload the settings.
            if (id == serverId)
            {
                return;
            }

            serverId = id;
            // The manual check result belongs to the previous server, so the flag is reset before
            // loading the new one.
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
        /// Acts as a debounce: for example, choosing Never and then EveryStartup within half a
        /// second cancels the first write, so only EveryStartup is sent. The server id is captured
        /// now, so a write still goes to the server shown when the interval was picked.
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
                await Task.Delay(1000, ct);
                // Catches a cancellation that arrives after the delay has finished but before the
                // write starts.
                ct.ThrowIfCancellationRequested();

                await programUpgradeCheckSettingsFacade.SetProgramUpgradeSettingsAsync(id, dto, ct);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception exception)
                when (exception.IsNotFatal())
            {
                ShowWarningMessage(Resources.ProgramUpgradeCheckerSettings_SettingFailed);
                Log.Warn(exception);
            }
        }

        /// <summary>
        /// Any earlier load is cancelled first so its result cannot land after the newer one.
        /// </summary>
        private void Update()
        {
            if (updateCts != null)
            {
                updateCts.Cancel();
                updateCts.Dispose();
                updateCts = null;
            }

            // With no server selected the page keeps its current values.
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

                var result = await programUpgradeCheckSettingsFacade.GetProgramUpgradeSettingsAsync(id, ct);

                // Set with the property name raises the change without going through the setter,
                // so showing the loaded interval does not write it back to the server.
                Set(UpdateIntervals.FirstOrDefault(viewModel => viewModel.Interval == result.CheckForUpgradeInterval), nameof(SelectedUpgradeInterval));
                IsLoading = false;

                SetLatestUpdateTime(result.LatestUpdate);
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception exception)
                when (exception.IsNotFatal())
            {
                Log.Warn(exception);
            }
            finally
            {
                // Resets the flag when the load fails or is cancelled before the assignment above
                // runs.
                IsLoading = false;
            }
        }

        /// <summary>
        /// Runs inside the progress service's dialog and passes that dialog's cancellation token to
        /// the check.
        /// </summary>
        private Task CheckForUpdatesAsync()
        {
            return progressService.ShowProgressAsync(
                this,
                async (progress, ct) =>
                {
                    progress.Title = Title;
                    progress.Message = Resources.ProgramUpgradeCheckerSettings_Retrieving_Message;
                    // Any exception thrown inside this delegate is reported by the progress dialog
                    // with the retrieval-failed text.
                    progress.AddErrorMessage<Exception>(Resources.ProgramUpgradeCheckerSettings_Retrieving_Failed);

                    var updatedAvailable = await programUpgradeCheckService.CheckForUpdatesAsync(serverId, ct);

                    // A false result shows the same failure text in an information box after
                    // hiding the progress dialog, and the settings are still reloaded below.
                    if (!updatedAvailable)
                    {
                        progress.Hide();
                        viewService.ShowMessageBox(
                            this,
                            Resources.ProgramUpgradeCheckerSettings_Retrieving_Failed,
                            Title,
                            MessageBoxButton.OK,
                            MessageBoxImage.Information);
                    }

                    // Rereads the settings to show the check time now stored on the server; the
                    // flag is set only when such a time exists.
                    var result = await programUpgradeCheckSettingsFacade.GetProgramUpgradeSettingsAsync(serverId, CancellationToken.None);
                    if (result.LatestUpdate.HasValue)
                    {
                        SetLatestUpdateTime(result.LatestUpdate);
                        HasCheckedForUpdates = true;
                    }
                });
        }

        /// <summary>
        /// A value is converted from UTC to local time before formatting; null shows the
        /// not-performed text.
        /// </summary>
        private void SetLatestUpdateTime(DateTime? latestUpdate)
        {
            LatestCheckForUpdateTime = latestUpdate;
            if (latestUpdate.HasValue)
            {
                LatestUpdate = Resources.ProgramUpgradeCheckerSettingsDialogViewModel_SetLatestUpdateTime.FormatUI(latestUpdate.Value.ToLocalTime());
            }
            else
            {
                LatestUpdate = Resources.ProgramUpgradeCheckerSettingsDialogViewModel_SetLatestUpdateTime_NotPerformed;
            }
        }
    }
}
