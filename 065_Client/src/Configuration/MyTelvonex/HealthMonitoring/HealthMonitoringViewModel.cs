/*
 * Drives a configuration page that turns health monitoring on or off for the server chosen in a
 * server-selection control. Loading the page or picking a server calls Update, which cancels any
 * earlier status fetch and starts UpdateAsync to read the deployment-agent state and refresh the
 * bound flags. The enable and disable commands run inside the progress service, call the connect
 * facade to add or remove the deployment agent, and then refresh through Update. The page also
 * listens for system-added and system-removed messages, which supply the system address and answer
 * a pending removal. OnLoaded adds these subscriptions and OnUnloaded removes them.
 */
using Client.Configuration.Tab;
using Telvonex.Core.DependencyInjection;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Workspace;
using Client.Properties;
using CA.Core.FeatureToggling;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.Services.TelvonexConnect;
using static Telvonex.Core.Contracts.Asserter;

namespace Client.Configuration.MyTelvonex.HealthMonitoring
{
    [AcsOnly]
    internal class HealthMonitoringViewModel : ConnectedServicesConfigurationItemBase
    {
        private readonly IProgressService progressService;
        private readonly ITelvonexConnectFacade telvonexConnectFacade;
        private readonly IViewService viewService;
        private readonly IEventMessenger eventMessenger;
        private readonly RemovedResultMessageCreator removedResultMessageCreator;
        private readonly IBrowserStarter browserStarter;
        /// <summary>
        /// Builds the dialog view model shown after enabling, from the registration address
        /// returned by the facade.
        /// </summary>
        private readonly Func<Uri, HealthMonitoringEnabledDialogViewModel> healthMonitoringDialogProvider;

        private static readonly Uri AdditionalTermsOfUserUrl = new Uri("https://www.vendor.example/r/sa_acs_shm_atu");
        private static readonly Uri GeneralTermsOfUse = new Uri("https://www.vendor.example/r/sa_acs_shm_gtu");

        /// <summary>
        /// Starts empty, so Update fetches nothing until a server has been chosen.
        /// </summary>
        private ServerId serverId = ServerId.Empty;
        /// <summary>
        /// Address the user opens to finish activation; set by UpdateAsync and by a successful
        /// enable, and cleared by a successful disable.
        /// </summary>
        private Uri registrationUri;
        /// <summary>
        /// Address of the linked system; null means activation is still pending, which is why
        /// NeedToCompleteActivation is derived as vmsUri == null in several places.
        /// </summary>
        private Uri vmsUri;
        /// <summary>
        /// Token source of the status fetch in flight; replaced on each Update and cancelled on
        /// unload, so an older fetch is abandoned when a newer one starts.
        /// </summary>
        private CancellationTokenSource updateCts;
        /// <summary>
        /// True while an enable or disable is running; read by CanChangeHealthMonitoringState for
        /// both commands.
        /// </summary>
        private bool changingHealthMonitoringState;
        /// <summary>
        /// Set before removal is requested and cleared by OnTelvonexConnectSystemRemoved, so
        /// DisableHealthMonitoringAsync can tell whether the removal message arrived during its
        /// call.
        /// </summary>
        private bool waitingForOffboardMessage;

        public HealthMonitoringViewModel(
            IConfigServerSelectionControlViewModel serverSelectionControlViewModel,
            IProgressService progressService,
            ITelvonexConnectFacade telvonexConnectFacade,
            IViewService viewService,
            IEventMessenger eventMessenger,
            Func<Uri, HealthMonitoringEnabledDialogViewModel> healthMonitoringDialogProvider,
            RemovedResultMessageCreator removedResultMessageCreator,
            IBrowserStarter browserStarter)
        {
            this.progressService = progressService;
            this.telvonexConnectFacade = telvonexConnectFacade;
            this.viewService = viewService;
            this.eventMessenger = eventMessenger;
            this.healthMonitoringDialogProvider = healthMonitoringDialogProvider;
            this.removedResultMessageCreator = removedResultMessageCreator;
            this.browserStarter = browserStarter;
            GotoTelvonexConnectCommand = new RelayCommand(GotoTelvonexConnect);
            AdditionalTermsOfUseCommand = new RelayCommand(OpenAdditionalTermsOfUse);
            GeneralTermsOfUseCommand = new RelayCommand(OpenGeneralTermsOfUse);
            CompleteActivationCommand = new RelayCommand(CompleteActivation);
            // Both state-changing commands share one CanExecute check, so neither can start while
            // the other runs.
            EnableHealthMonitoringCommand = new RelayCommandAsync(ShowEnablingHealthMonitoringDialogAsync, CanChangeHealthMonitoringState);
            DisableHealthMonitoringCommand = new RelayCommandAsync(ShowDisableHealthMonitoringDialogAsync, CanChangeHealthMonitoringState);
            ServerSelectionViewModel = serverSelectionControlViewModel;
            // Gives the server picker this page's permission rule, which requires
            // system-management rights.
            ServerSelectionViewModel.HasPermission = HasAccess;
        }

        public override string HelpIdentifier
        {
            get { return string.Empty; }
        }

        public static string TelvonexConnectAddress
        {
            get { return "https://cloud-portal.example"; }
        }

        public override string Title
        {
            get { return Resources.SystemHealthMonitoring; }
        }

        public override bool IsBeta
        {
            get { return true; }
        }

        public override string ToolTip
        {
            get { return Resources.HealthMonitoring_ToolTip; }
        }

        public ICommand GotoTelvonexConnectCommand { get; }
        public ICommand AdditionalTermsOfUseCommand { get; }
        public ICommand GeneralTermsOfUseCommand { get; }
        public ICommand CompleteActivationCommand { get; }
        public ICommand EnableHealthMonitoringCommand { get; }
        public ICommand DisableHealthMonitoringCommand { get; }

        public override ConfigureItemSortOrder Order
        {
            get { return ConfigureItemSortOrder.HealthMonitoring; }
        }

        public IConfigServerSelectionControlViewModel ServerSelectionViewModel
        {
            get { return Get<IConfigServerSelectionControlViewModel>(); }
            private set { Set(value); }
        }

        public bool IsLoading
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool NeedToCompleteActivation
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsHealthMonitoringEnabled
        {
            get { return Get<bool>(); }
            private set { Set(value); }
        }

        public bool IsHealthMonitoringExternallyInstalled
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public bool IsChecked
        {
            get { return Get<bool>(); }

            set { Set(value); }
        }

        public override object[] GetFilterableObjects()
        {
            return new object[] {Title};
        }

        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            return permissions.CanManageSystem;
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // The picker may already hold a server when the page loads, so that server is applied
            // directly instead of waiting for a change event.
            ServerSelectionViewModel.ServerSelectionChanged += OnServerSelectionChanged;
            ServerId id = ServerSelectionViewModel.SelectedServerId;
            if (id  != ServerId.Empty )
                ChangeServer(id);
            eventMessenger.Subscribe<TelvonexConnectSystemAddedEventArgs>(OnTelvonexConnectSystemAdded);
            eventMessenger.Subscribe<TelvonexConnectSystemRemovedEventArgs>(OnTelvonexConnectSystemRemoved);
            // Refreshes even when ChangeServer returned early because the server has not changed
            // since the last load; if ChangeServer did update, this call cancels that fetch and
            // starts a new one.
            Update();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            ServerSelectionViewModel.ServerSelectionChanged -= OnServerSelectionChanged;
            eventMessenger.Unsubscribe<TelvonexConnectSystemAddedEventArgs>(OnTelvonexConnectSystemAdded);
            eventMessenger.Unsubscribe<TelvonexConnectSystemRemovedEventArgs>(OnTelvonexConnectSystemRemoved);
            // Cancels a status fetch that is still running once the page is unloaded.
            if (updateCts != null)
            {
                updateCts.Cancel();
                updateCts.Dispose();
                updateCts = null;
            }
        }

        public void ChangeServer(ServerId id)
        {
            // Ignores a repeat selection, so the status is not fetched again for the same server.
            if (id == serverId)
                return;
            serverId = id;
            Update();
        }

        private bool CanChangeHealthMonitoringState()
        {
            return !changingHealthMonitoringState;
        }

        private async Task ShowEnablingHealthMonitoringDialogAsync()
        {
            Log.Info("ControlEvent - Enable health monitoring button clicked");
            // Set before the await and cleared only after the refresh, so the commands stay
            // blocked for the whole operation.
            changingHealthMonitoringState = true;
            await progressService.ShowProgressAsync(this, async (model, ct) =>
            {
                model.Title = Title;
                model.Message = Resources.EnablingHealthMonitoring;
                // Registers the failure text to show for an exception of any type thrown inside
                // this callback.
                model.AddErrorMessage<Exception>(Resources.EnablingHealthMonitoringFailed);
                await EnableHealthMonitoringAsync(ct);
            });
            // Re-reads the state from the server after the progress call completes, replacing the
            // flags set by the enable step.
            Update();
            changingHealthMonitoringState = false;
        }

        private async Task ShowDisableHealthMonitoringDialogAsync()
        {
            Log.Info("ControlEvent - Disable health monitoring button clicked");
            // Any answer other than Yes leaves the state unchanged and starts no operation.
            if (ShowDisableHealthMonitoringConfirmationDialog() != MessageBoxResult.Yes)
                return;

            changingHealthMonitoringState = true;
            await progressService.ShowProgressAsync(this, async (model, ct) =>
            {
                model.Title = Title;
                model.Message = Resources.DisablingHealthMonitoring;
                model.AddErrorMessage<Exception>(Resources.DisablingHealthMonitoringFailed);
                await DisableHealthMonitoringAsync(ct);
            });
            Update();
            changingHealthMonitoringState = false;
        }

        private MessageBoxResult ShowDisableHealthMonitoringConfirmationDialog()
        {
            return viewService.ShowMessageBox(this, Resources.HealthMonitoring_ConfirmDisable, Title,
                MessageBoxButton.YesNo, MessageBoxImage.Warning);
        }

        private async Task EnableHealthMonitoringAsync(CancellationToken ct)
        {
            Log.Debug("Enabling health monitoring");
            // Clears the known system address, so activation counts as pending until a
            // system-added message supplies a new one.
            vmsUri = null;

            Uri newRegistrationUri;
            try
            {
                newRegistrationUri = await telvonexConnectFacade.AddDeploymentAgentAsync(serverId, ct);
                // Both flags are set as soon as the agent is added; OnTelvonexConnectSystemAdded
                // later clears NeedToCompleteActivation when it receives a non-null address.
                NeedToCompleteActivation = true;
                IsHealthMonitoringEnabled = true;
            }
            catch (DeploymentAgentDtoException e)
            {
                Log.Warn("Failed to install health monitoring {0}", e);
                NeedToCompleteActivation = false;
                // Rethrown so the failure reaches the progress service after the activation flag
                // is reset.
                throw;
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Health monitoring enabling canceled");
                NeedToCompleteActivation = false;
                throw;
            }

            // A null address leaves the agent flagged as enabled but skips the dialog, and
            // registrationUri keeps its previous value.
            if (newRegistrationUri == null)
            {
                Log.Warn("Failed to retrieve registration token after enabling health monitoring");
                return;
            }

            registrationUri = newRegistrationUri;

            // Opens the dialog that shows the new registration address.
            HealthMonitoringEnabledDialogViewModel viewModel = healthMonitoringDialogProvider.Invoke(registrationUri);
            viewService.ShowDialog<HealthMonitoringEnabledDialog>(this, viewModel);
        }

        private async Task DisableHealthMonitoringAsync(CancellationToken ct)
        {
            Log.Debug("Disabling health monitoring");
            try
            {
                // Set before the await, so a removal message that arrives while the facade call
                // runs can clear it.
                waitingForOffboardMessage = true;
                await telvonexConnectFacade.RemoveDeploymentAgentAsync(serverId, ct);
                // Local state is reset only after the facade call returns, so on failure the flags
                // keep their old values.
                NeedToCompleteActivation = false;
                IsHealthMonitoringEnabled = false;
                vmsUri = null;
                registrationUri = null;

                // Still set means OnTelvonexConnectSystemRemoved did not run during the call, so the
                // user is warned that no answer came.
                if (waitingForOffboardMessage)
                    viewService.ShowMessageBox(this, Resources.HealthMonitoring_SystemRemoveNoResponse, Title,
                        MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            catch (DeploymentAgentDtoException)
            {
                Log.Warn("Failed to disable health monitoring");
                // Activation counts as pending only if no system address is known; vmsUri is
                // unchanged on this path because the reset lines were skipped.
                NeedToCompleteActivation = vmsUri == null;
                throw;
            }
            catch (OperationCanceledException)
            {
                Log.Debug("Health monitoring disabling canceled");
                NeedToCompleteActivation = vmsUri == null;
                throw;
            }
        }

        private void Update()
        {
            // Cancels the previous fetch first, so only the newest request keeps a live token.
            if (updateCts != null)
            {
                updateCts.Cancel();
                updateCts.Dispose();
                updateCts = null;
            }

            // With no server chosen nothing is fetched, and the flags keep their last values.
            if(serverId == ServerId.Empty)
                return;
            updateCts = new CancellationTokenSource();
            // Started without awaiting, with FailOnFaulted attached to the task; the server id is
            // passed in, so the fetch keeps the server chosen at this moment.
            UpdateAsync(serverId, updateCts.Token).FailOnFaulted();
        }

        private async Task UpdateAsync(ServerId id, CancellationToken ct)
        {
            Log.Debug("Health monitoring status updating");
            try
            {
                IsLoading = true;
                TelvonexConnectStateDto telvonexConnectState = await telvonexConnectFacade.GetStateAsync(id, ct);
                // Both addresses are copied from the reply as they are, so null values clear the
                // stored ones.
                registrationUri = telvonexConnectState.RegistrationUri;
                vmsUri = telvonexConnectState.VmsUri;
                switch (telvonexConnectState.DeploymentAgentState)
                {
                    case DeploymentAgentStateDto.Enabled:
                        Log.Debug("Health monitoring enabled");
                        IsHealthMonitoringEnabled = true;
                        // IsChecked is switched on for an enabled agent but is not switched off in
                        // the other cases of this switch.
                        IsChecked = true;
                        IsHealthMonitoringExternallyInstalled = false;
                        // Example: an enabled agent with no system address yet gives
                        // NeedToCompleteActivation = true.
                        NeedToCompleteActivation = vmsUri == null;
                        break;
                    case DeploymentAgentStateDto.Disabled:
                        Log.Debug("Health monitoring disabled");
                        IsHealthMonitoringEnabled = false;
                        NeedToCompleteActivation = false;
                        IsHealthMonitoringExternallyInstalled = false;
                        break;
                    case DeploymentAgentStateDto.ExternallyInstalled:
                        Log.Debug("Health monitoring externally installed");
                        // Only the external flag changes here; the enabled and activation flags
                        // keep their previous values.
                        IsHealthMonitoringExternallyInstalled = true;
                        break;
                    default:
                        // An unknown state value throws; the catch below logs it as a warning, and
                        // IsLoading is still reset.
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (Exception x)when (x.IsNotFatal())
            {
                Log.Warn(x);
            }
            finally
            {
                IsLoading = false;
            }
        }

        private void OnTelvonexConnectSystemAdded(TelvonexConnectSystemAddedEventArgs status)
        {
            // A null address in the message keeps activation pending; a non-null one marks it
            // complete.
            vmsUri = status.VmsUri;
            NeedToCompleteActivation = vmsUri == null;
        }

        private void OnTelvonexConnectSystemRemoved(TelvonexConnectSystemRemovedEventArgs eventArgs)
        {
            // Clearing the flag tells DisableHealthMonitoringAsync that an answer arrived, so it
            // skips its no-response warning.
            waitingForOffboardMessage = false;
            // The icon follows the result: information when the system was removed, warning
            // otherwise.
            viewService.ShowMessageBox(this, removedResultMessageCreator.Create(eventArgs.SystemRemovedResult),
                Title, MessageBoxButton.OK,
                eventArgs.SystemRemovedResult.SystemRemoved ? MessageBoxImage.Information : MessageBoxImage.Warning);
        }

        private void GotoTelvonexConnect()
        {
            // Opens the linked system's address when it is known, otherwise the fixed portal
            // address.
            Uri url = vmsUri ?? new Uri(TelvonexConnectAddress);
            browserStarter.TryStarBrowser(url);
        }

        private void OpenAdditionalTermsOfUse()
        {
            browserStarter.TryStarBrowser(AdditionalTermsOfUserUrl);
        }

        private void OpenGeneralTermsOfUse()
        {
            browserStarter.TryStarBrowser(GeneralTermsOfUse);
        }

        private void CompleteActivation()
        {
            // Fails when no registration address is known, for example before UpdateAsync or an
            // enable has supplied one, or after a disable has cleared it.
            Requires(registrationUri != null, "This method was used before the required value was provided");
            browserStarter.TryStarBrowser(registrationUri);
        }

        private void OnServerSelectionChanged(object sender, ServerSelectionChangedEventArgs e)
        {
            ChangeServer(e.SelectedServerId);
        }
    }
}
