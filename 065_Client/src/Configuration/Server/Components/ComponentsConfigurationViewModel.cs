/*
 * Keeps a list of server components current for a configuration tab and lets the user install,
 * update, uninstall, start and stop them. While the tab is shown, a background loop polls every
 * server the user may manage, merges the results into the shared Components collection under its
 * SyncLock, and waits up to five seconds or until an early refresh is signalled. Server add/remove
 * events and component status messages either apply a status directly or cut that wait short.
 * Every collection change, selection change or component property change re-queries the command
 * predicates on the UI thread. OnLoaded and OnUnloaded pair up the event subscriptions, and
 * OnNavigatedTo and OnNavigatedFrom start and stop the refresh loop.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Extensions;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using CA.Core.FeatureToggling;
using Client.Application.Jobs;
using Client.Application.Settings;
using Client.Common.Cache;
using Client.Common.Extensions.System;
using Client.Common.Extensions.System.Threading;
using Client.Common.FileTransferring;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Server.Components.InstallDialog;
using Client.Configuration.Server.Components.UpdateDialog;
using Client.Configuration.Server.UserPermission;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using Telvonex.Core.Logging;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using WindowsClientApi.Common.InternetPermission;
using WindowsClientApi.Common.Jobs;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.Components;
using WindowsClientApi.Services.Components.JobResultsDto;

namespace Client.Configuration.Server.Components
{
    public class ComponentsConfigurationViewModel : ServerConfigurationItemBase
    {
        /// <summary>
        /// Component ids that can never be uninstalled, updated, started or stopped from this tab;
        /// the same list sets IsRequiredComponent on each view model.
        /// </summary>
        private static readonly string[] CoreComponents = { "telvonex_apigateway", "telvonex_serviceapiplatf", "telvonex_iam" };
        /// <summary>
        /// Longest wait between two polls of the servers; TriggerEarlyRefresh can end the wait
        /// sooner.
        /// </summary>
        private static readonly TimeSpan RefreshComponentsDelay = TimeSpan.FromSeconds(5);

        private readonly IGeneralUserSettings generalUserSettings;
        private readonly IComponentFacade componentFacade;
        private readonly IServerInformationService serverInformationService;
        private readonly IViewService viewService;
        private readonly IFileTransfer fileTransfer;
        private readonly IClientJobScheduler clientJobScheduler;
        private readonly IComponentFileSignature componentFileSignature;
        private readonly IEventMessenger eventMessenger;
        private readonly IDispatcherService dispatcherService;
        private readonly IInternetPermissionFacade internetPermissionFacade;
        private readonly DialogServerSelectionViewModelProvider dialogServerSelectionViewModelProvider;
        private readonly ICacheService cacheService;

        /// <summary>
        /// Owned by StartRefreshTask, which cancels and disposes the previous source before
        /// creating a new one; StopRefreshTaskAsync cancels it.
        /// </summary>
        private CancellationTokenSource refreshTaskCts;
        /// <summary>
        /// Loop started by StartRefreshTask; StopRefreshTaskAsync awaits it so callers can wait for
        /// the loop to end.
        /// </summary>
        private Task refreshTask;
        /// <summary>
        /// Signalled by TriggerEarlyRefresh so the refresh loop stops waiting and polls again at
        /// once.
        /// </summary>
        private readonly AsyncAutoResetEvent abortRefreshDelayEvent = new AsyncAutoResetEvent();
        /// <summary>
        /// Written by the background refresh loop and by the command handlers, so every write goes
        /// through SyncLock.Write.
        /// </summary>
        public IConcurrentObservableCollection<ComponentViewModel> Components { get; } = new ConcurrentObservableCollection<ComponentViewModel>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentsConfigurationViewModel"/> class.
        /// </summary>
        /// <param name="generalUserSettings">General user settings.</param>
        /// <param name="componentFacade">The component facade.</param>
        /// <param name="serverInformationService">Service to get server information.</param>
        /// <param name="viewService">Service to get views.</param>
        /// <param name="fileTransfer">Allows the client to transfer files to/from the server.</param>
        /// <param name="clientJobScheduler">The client job scheduler</param>
        /// <param name="componentFileSignature">The signature verifier for component files</param>
        /// <param name="eventMessenger">for subscribing to events</param>
        /// <param name="dialogServerSelectionViewModelProvider">The server selection view model provider for the install component dialog</param>
        /// <param name="cacheService">The provider for component config item caches</param>
        /// <param name="dispatcherService">The dispatcher service.</param>
        /// <param name="internetPermissionFacade">The internet permission facade.</param>
        public ComponentsConfigurationViewModel(
            IGeneralUserSettings generalUserSettings,
            IComponentFacade componentFacade,
            IServerInformationService serverInformationService,
            IViewService viewService,
            IFileTransfer fileTransfer,
            IClientJobScheduler clientJobScheduler,
            IComponentFileSignature componentFileSignature,
            IEventMessenger eventMessenger,
            DialogServerSelectionViewModelProvider dialogServerSelectionViewModelProvider,
            ICacheService cacheService,
            IDispatcherService dispatcherService,
            IInternetPermissionFacade internetPermissionFacade)
            : base(viewService)
        {
            this.generalUserSettings = generalUserSettings;
            this.componentFacade = componentFacade;
            this.serverInformationService = serverInformationService;
            this.viewService = viewService;
            this.dialogServerSelectionViewModelProvider = dialogServerSelectionViewModelProvider;
            this.cacheService = cacheService;
            this.dispatcherService = dispatcherService;
            this.internetPermissionFacade = internetPermissionFacade;
            this.fileTransfer = fileTransfer;
            this.clientJobScheduler = clientJobScheduler;
            this.componentFileSignature = componentFileSignature;
            this.eventMessenger = eventMessenger;
            // The selection is created before the commands because every CanExecute predicate
            // below reads it.
            SelectedComponents = new ObservableCollection<ComponentViewModel>();
            // Install has no CanExecute predicate; the target server is picked inside the install
            // dialog.
            InstallCommand = new RelayCommandAsync(InstallComponentAsync);
            // The remaining commands are enabled only while their predicate holds, and the
            // predicates are re-evaluated by RefreshButtons.
            UninstallCommand = new RelayCommandAsync(UninstallComponentAsync, () => IsUninstallComponentEnabled);
            UpdateCommand = new RelayCommandAsync(UpdateComponentAsync, () => IsUpdateComponentEnabled);
            StartCommand = new RelayCommandAsync(StartComponentAsync, () => IsStartComponentEnabled);
            StopCommand = new RelayCommandAsync(StopComponentAsync, () => IsStopComponentEnabled);
        }

        /// <summary>
        /// Gets the help topic for the Components configuration tab.
        /// </summary>
        public override string HelpTopic => "components";

        /// <inheritdoc/>
        public override string AutomationId => "plugins_config_item";

        /// <inheritdoc />
        public override string TelemetryName => UserInteractionTelemetryResources.ComponentsConfig;

        /// <summary>
        /// Gets the title of the tab item.
        /// </summary>
        public override string Title => Resources.Components;

        /// <summary>
        /// Gets the tool tip of the tab item.
        /// </summary>
        public override string ToolTip => Resources.Components;

        /// <summary>
        /// Gets the view navigation tree Id, used for navigation purposes.
        /// </summary>
        public override ConfigureItemId NavigationId => ConfigureItemId.Components;

        /// <summary>
        /// Gets or sets the selected component
        /// </summary>
        public ObservableCollection<ComponentViewModel> SelectedComponents
        {
            get => Get<ObservableCollection<ComponentViewModel>>(nameof(SelectedComponents));
            set => Set(value, nameof(SelectedComponents));
        }

        /// <summary>
        /// Whether component data is available and should be presented.  
        /// </summary>
        public bool IsComponentDataAvailable
        {
            get => Get<bool>(nameof(IsComponentDataAvailable));
            set => Set(value, nameof(IsComponentDataAvailable));
        }

        /// <summary>
        /// Gets the install command.
        /// </summary>
        public ICommand InstallCommand { get; }

        /// <summary>
        /// Gets the uninstall command.
        /// </summary>
        public ICommand UninstallCommand { get; }

        /// <summary>
        /// Gets the update command.
        /// </summary>
        public ICommand UpdateCommand { get; }

        /// <summary>
        /// Gets the start command.
        /// </summary>
        public ICommand StartCommand { get; }

        /// <summary>
        /// Gets the stop command.
        /// </summary>
        public ICommand StopCommand { get; }

        /// <summary>
        /// Uninstall only requires a non-empty selection without core components; unlike the other
        /// predicates it does not look at status, so not-installed components can be selected for
        /// it.
        /// </summary>
        private bool IsUninstallComponentEnabled => SelectedComponents.Count >= 1
                                                    && !SelectedComponents.Any(c => CoreComponents.Contains(c.Id));

        /// <summary>
        /// Exactly one component, installed, not core, and settled in Stopped or Started. A single
        /// Started selection enables it; two selected components, or one in Starting, do not.
        /// </summary>
        private bool IsUpdateComponentEnabled => SelectedComponents.Count == 1
                                                 && SelectedComponentsAreInteractable()
                                                 && SelectedComponents.All(x => x.Status == ComponentStatusDto.Stopped || x.Status == ComponentStatusDto.Started);

        /// <summary>
        /// All selected components must be Stopped; one Started item in the selection disables
        /// Start.
        /// </summary>
        private bool IsStartComponentEnabled => SelectedComponents.Count >= 1
                                                && SelectedComponentsAreInteractable()
                                                && SelectedComponents.All(x => x.Status == ComponentStatusDto.Stopped);

        /// <summary>
        /// Mirror of the start predicate: every selected component must be Started.
        /// </summary>
        private bool IsStopComponentEnabled => SelectedComponents.Count >= 1
                                               && SelectedComponentsAreInteractable()
                                               && SelectedComponents.All(x => x.Status == ComponentStatusDto.Started);

        /// <summary>
        /// Called when the configuration item is loaded, after the OnLoad method has been called.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();

            // Subscriptions made here are removed one for one in OnUnloaded, so the two methods
            // must stay in step.
            SelectedComponents.CollectionChanged += OnComponentSelectionChanged;
            Components.CollectionChanged += OnComponentsCollectionChanged;

            serverInformationService.ServerAdded += OnServersChanged;
            serverInformationService.ServerRemoved += OnServersChanged;

            eventMessenger.Subscribe<ComponentStatusUpdatedEventArgs>(OnComponentStatusUpdated);
        }

        public override void OnNavigatedTo(bool initial)
        {
            base.OnNavigatedTo(initial);

            // On a revisit the cached Components are shown at once, before the refresh loop has
            // fetched anything.
            IsComponentDataAvailable = !Components.IsEmpty();
            // Polling runs only while the tab is navigated to; OnNavigatedFrom stops it.
            StartRefreshTask();
        }

        public override void OnNavigatedFrom(bool initial)
        {
            base.OnNavigatedFrom(initial);
            // Navigation does not wait for the loop to end; the stop task is handed to
            // CrashOnFaulted instead of being awaited.
            StopRefreshTaskAsync().CrashOnFaulted();
        }

        /// <summary>
        /// Called when the configuration item is unloaded from the interface.
        /// </summary>
        public override void OnUnloaded()
        {
            base.OnUnloaded();

            SelectedComponents.CollectionChanged -= OnComponentSelectionChanged;
            Components.CollectionChanged -= OnComponentsCollectionChanged;

            serverInformationService.ServerAdded -= OnServersChanged;
            serverInformationService.ServerRemoved -= OnServersChanged;

            eventMessenger.Unsubscribe<ComponentStatusUpdatedEventArgs>(OnComponentStatusUpdated);
        }

        private void OnComponentsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Keeps a PropertyChanged subscription on every component in the collection so status
            // changes re-query the commands.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var newItem in e.NewItems.Cast<ComponentViewModel>())
                    {
                        newItem.PropertyChanged += OnComponentPropertyChanged;
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var oldItem in e.OldItems.Cast<ComponentViewModel>())
                    {
                        oldItem.PropertyChanged -= OnComponentPropertyChanged;
                    }

                    break;
                case NotifyCollectionChangedAction.Replace:
                    foreach (var oldItem in e.OldItems.Cast<ComponentViewModel>())
                    {
                        oldItem.PropertyChanged -= OnComponentPropertyChanged;
                    }

                    foreach (var newItem in e.NewItems.Cast<ComponentViewModel>())
                    {
                        newItem.PropertyChanged += OnComponentPropertyChanged;
                    }

                    break;
                // A move keeps the same items in the collection, so their subscriptions stay as
                // they are.
                case NotifyCollectionChangedAction.Move:
                    break;
                // A reset event carries no old items, so their handlers could not be detached; the
                // collection must only be changed by add, remove or replace.
                case NotifyCollectionChangedAction.Reset:
                    string message = "Collection should not be reset because we will not be able to unsubscribe from events.";
                    Log.Warn(message);
                    throw new InvalidOperationException(message);
                default:
                    throw new ArgumentOutOfRangeException($"{e.Action} not supported");
            }
        }

        private void OnComponentPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property of any component, such as Status, can change which commands are
            // enabled.
            RefreshButtons();
        }

        /// <summary>
        /// Shared by the update, start and stop predicates: the selection may not hold a
        /// NotInstalled component or a core component. An empty selection passes this check, so
        /// each predicate tests the count on its own.
        /// </summary>
        private bool SelectedComponentsAreInteractable()
        {
            bool containsNotInstalledComponent = SelectedComponents.Any(c => c.Status == ComponentStatusDto.NotInstalled);
            bool containsCoreComponent = SelectedComponents.Any(c => CoreComponents.Contains(c.Id));
            return !containsNotInstalledComponent && !containsCoreComponent;
        }

        private async Task GetComponentListAndUpdateUIAsync(CancellationToken ct)
        {
            // Stops before issuing any server call if the loop was already cancelled.
            ct.ThrowIfCancellationRequested();
            // Adds new components and updates the matching ones in place, but removes none;
            // removal is left to GetComponentsAsync.
            UpdateComponentsCollection(await GetComponentListAsync(ct));
        }

        private async Task<IReadOnlyList<ComponentGetResponseDto>> GetComponentListAsync(CancellationToken ct)
        {
            // May be null when the user may manage no connected server.
            IReadOnlyList<ServerIdDto> serverIdDtos = GetServerIdDtos();
            return await componentFacade.GetAllComponentsAsync(serverIdDtos, ct).WhereCompleted();
        }

        private IReadOnlyList<ServerIdDto> GetServerIdDtos()
        {
            // Keeps only servers whose cached user permissions allow system management; a server
            // with no cache gives null, which fails the == true test and is left out.
            var serverIds = serverInformationService
                .GetAllServerIds()
                .Where(s => cacheService.TryGetCache<IUserPermissionCache>(s)?.Permissions.CanManageSystem == true)
                .ToList();

            // Returns null rather than an empty list when no server qualifies.
            if (serverIds.Count == 0)
            {
                return null;
            }

            return serverIds
                .Select(s => new ServerIdDto(s))
                .ToList();
        }

        /// <summary>
        /// One poll: fetch the full list, add new components, drop the ones servers no longer
        /// report, then query each remaining component's status in parallel.
        /// </summary>
        private async Task GetComponentsAsync(CancellationToken ct)
        {
            var serverComponents = await GetComponentListAsync(ct);
            AddMissingComponentsToCollection(serverComponents);
            CleanComponentsCollection(serverComponents);
            // Each per-component call catches its own failures, so one failing component does not
            // fail the whole poll.
            await Task.WhenAll(Components.Select(component => FetchAndUpdateComponentStatusAsync(component, ct)));
        }

        private async Task FetchAndUpdateComponentStatusAsync(ComponentViewModel componentViewModel, CancellationToken ct)
        {
            try
            {
                ComponentGetResponseDto componentResponse =
                    await componentFacade.GetComponentAsync(
                        new ComponentIdDto(componentViewModel.ServerId, componentViewModel.Id), ct);

                // A null response is read as the component no longer being installed. IsDisabled
                // is changed only when a response came back, so it keeps its last value otherwise.
                componentViewModel.Status = componentResponse?.Status ?? ComponentStatusDto.NotInstalled;
                if (componentResponse != null)
                {
                    componentViewModel.IsDisabled = componentResponse.IsDisabled;
                }

                // If the loop was cancelled, the status set above stays, but buttons and
                // availability are not refreshed.
                ct.ThrowIfCancellationRequested();
                RefreshButtons();
                UpdateDataAvailabilityStatus();
            }
            catch (OperationCanceledException)
            { }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to get status for component '{componentViewModel.Id}': {e}");
            }
        }

        /// <summary>
        /// Sets the flag to false whenever the collection is empty, and to true only on the change
        /// from false, so repeated calls with data do not raise property changes.
        /// </summary>
        private void UpdateDataAvailabilityStatus()
        {
            if (Components.IsEmpty())
            {
                Log.Debug("No component data to present");
                IsComponentDataAvailable = false;
            }
            else if (!IsComponentDataAvailable)
            {
                Log.Debug("Loading done, present component data");
                IsComponentDataAvailable = true;
            }
        }

        private void AddMissingComponentsToCollection(IEnumerable<ComponentGetResponseDto> components)
        {
            // The check and the add run under one write lock, so the refresh loop and a command
            // cannot both add the same component.
            Components.SyncLock.Write(() =>
            {
                var serverComponents = components.Convert(ToViewModel);

                foreach (var serverComponent in serverComponents)
                {
                    // Matching relies on ComponentViewModel.Equals; existing items are left as
                    // they are here, and their status is fetched later in the poll.
                    if (Components.Any(p => p.Equals(serverComponent)) == false)
                    {
                        Components.Add(serverComponent);
                    }
                }
            });

            UpdateDataAvailabilityStatus();
        }

        /// <summary>
        /// Removes every collection item that has no equal in the server list; removals raise
        /// Remove events, which detach their PropertyChanged handlers.
        /// </summary>
        private void CleanComponentsCollection(IEnumerable<ComponentGetResponseDto> components)
        {
            var serverComponents = components.Convert(ToViewModel);

            Components.SyncLock.Write(() =>
            {
                // ToList takes a copy first so the collection is not changed while it is being
                // enumerated.
                Components
                    .Where(clientComponent => !serverComponents.Any(p => p.Equals(clientComponent)))
                    .ToList()
                    .ForEach(component => Components.Remove(component));
            });      
        }

        /// <summary>
        /// Used after install and update to fetch just the affected component instead of waiting
        /// for the next poll.
        /// </summary>
        private async Task AddOrUpdateComponentAsync(ServerId serverId, string componentId, CancellationToken ct)
        {
            ComponentGetResponseDto newOrUpdatedComponent = await componentFacade.GetComponentAsync(new ComponentIdDto(serverId, componentId), ct);
            // Nothing to merge when the server does not return the component.
            if (newOrUpdatedComponent == null)
            {
                return;
            }

            UpdateComponentsCollection(new[] { newOrUpdatedComponent });
        }

        /// <summary>
        /// Merges server data into the collection: unknown components are added, known ones are
        /// updated field by field.
        /// </summary>
        private void UpdateComponentsCollection(IEnumerable<ComponentGetResponseDto> components)
        {
            Components.SyncLock.Write(() =>
            {
                var serverComponents = components.Convert(ToViewModel);

                foreach (var serverComponent in serverComponents)
                {
                    var matchingComponent = Components.FirstOrDefault(p => p.Equals(serverComponent));

                    if (matchingComponent == null)
                    {
                        Components.Add(serverComponent);
                        continue;
                    }

                    // Updating the existing instance keeps it in SelectedComponents and keeps its
                    // PropertyChanged handler.
                    matchingComponent.Name = serverComponent.Name;
                    matchingComponent.Version = serverComponent.Version;
                    matchingComponent.Status = serverComponent.Status;
                    matchingComponent.Publisher = serverComponent.Publisher;
                    matchingComponent.ServerName = serverComponent.ServerName;
                    // Recomputed from CoreComponents rather than copied from the new view model.
                    matchingComponent.IsRequiredComponent = CoreComponents.Contains(serverComponent.Id);
                    matchingComponent.IsDisabled = serverComponent.IsDisabled;
                    matchingComponent.UseNatsStatus = serverComponent.UseNatsStatus;
                    matchingComponent.BundledVersion = serverComponent.BundledVersion;
                }
            });
            
            UpdateDataAvailabilityStatus();
            RefreshButtons();
        }

        /// <summary>
        /// Status messages only update one component directly when that component uses
        /// UseNatsStatus; every other message, including one without an id or status, starts an
        /// early poll.
        /// </summary>
        private void OnComponentStatusUpdated(ComponentStatusUpdatedEventArgs obj)
        {
            if (!string.IsNullOrEmpty(obj.ComponentId) && obj.Status.HasValue)
            {
                var serverId = new ServerId(obj.ServerId);

                // The lookup runs under a read lock because the refresh loop may be changing the
                // collection.
                var component = Components.SyncLock.Read(()
                    => Components.FirstOrDefault(item => (item.ServerId == serverId) && (item.Id == obj.ComponentId)));

                if (component?.UseNatsStatus == true)
                {
                    // The status assignment is moved to the UI thread because the view model is
                    // bound to the view.
                    dispatcherService.DispatchOnUIThread(() =>
                    {
                        Log.Debug($"Applying direct NATS status {obj.Status.Value} to component '{obj.ComponentId}' from server {obj.ServerId}");
                        component.Status = obj.Status.Value;
                    });

                    // Return skips the early refresh, since the status has already been applied.
                    return;
                }
            }
            TriggerEarlyRefresh();
        }

        /// <summary>
        /// Builds a fresh view model from a server response; the server name is null if the server
        /// information lookup finds nothing.
        /// </summary>
        private ComponentViewModel ToViewModel(ComponentGetResponseDto dto)
        {
            var serverId = new ServerId(dto.ServerId);
            var serverInformation = serverInformationService.TryGetServerInformation(serverId);

            return new ComponentViewModel(
                dto.Id,
                dto.Name,
                dto.Version,
                dto.Status,
                dto.Publisher,
                serverId,
                serverInformation?.Name,
                dto.RequiresInternet,
                dto.UseNatsStatus,
                CoreComponents.Contains(dto.Id),
                dto.BundledVersion);
        }

        /// <summary>
        /// Adding or removing a server changes which servers are polled, so the next poll is run at
        /// once.
        /// </summary>
        private void OnServersChanged(object sender, ServersChangedEventArgs e)
        {
            TriggerEarlyRefresh();
        }

        /// <summary>
        /// A changed selection changes what every predicate sees.
        /// </summary>
        private void OnComponentSelectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RefreshButtons();
        }

        /// <summary>
        /// Shows the install dialog, then registers a client-side upload task whose id goes with
        /// the install request so the server job can pull the file from this client.
        /// </summary>
        private async Task InstallComponentAsync()
        {
            var viewModel = new ComponentInstallDialogViewModel(generalUserSettings, viewService, componentFileSignature, dialogServerSelectionViewModelProvider);

            if (viewService.ShowDialog<ComponentInstallDialog>(this, viewModel) != true)
            {
                return;
            }

            var serverId = viewModel.ServerSelectionViewModel.SelectedServerId;
            var componentPath = viewModel.ComponentPath;

            var uploadTask = new ClientTask<JobParameterDto, UploadComponentClientTaskResultDto>(
                serverId,
                (data, ct) => UploadComponentTaskAsync(data, componentPath, ct));

            // Registered before InstallAsync so the task exists when the server-side job asks for
            // the upload.
            clientJobScheduler.RegisterClientTask(uploadTask);

            try
            {
                // CancellationToken.None: leaving the tab does not abort an install that has
                // already started.
                var installResult = await componentFacade.InstallAsync(
                    new ComponentInstallDto(serverId, viewModel.ComponentPathFileName, uploadTask.TaskId),
                    CancellationToken.None);

                // A failed job result and a thrown exception both end with the upload task
                // unregistered and a warning shown.
                if (installResult.Result == JobStatus.Failed)
                {
                    Log.Warn($"Failed to install component {viewModel.ComponentPathFileName} on {serverId}.");
                    UnregisterUploadTaskAndShowErrorMessageToUser(Resources.ComponentInstallDialog_Error, Resources.ComponentInstallDialog_Header, uploadTask);
                    return;
                }

                // On success only the new component is fetched and merged; the next poll picks up
                // everything else.
                await AddOrUpdateComponentAsync(serverId, installResult.ComponentId, CancellationToken.None);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to install component {viewModel.ComponentPathFileName} on {serverId}: {e}");
                UnregisterUploadTaskAndShowErrorMessageToUser(Resources.ComponentInstallDialog_Error, Resources.ComponentInstallDialog_Header, uploadTask);
            }
        }

        /// <summary>
        /// Same upload-task flow as install, aimed at the single selected component's server; the
        /// predicate allows only one selection, and FirstOrDefault guards an empty one.
        /// </summary>
        private async Task UpdateComponentAsync()
        {
            var component = SelectedComponents.FirstOrDefault();
            if (component == null)
            {
                return;
            }

            var viewModel = new ComponentUpdateDialogViewModel(generalUserSettings, viewService, componentFileSignature, component.ServerId);

            if (viewService.ShowDialog<ComponentUpdateDialog>(this, viewModel) != true)
            {
                return;
            }

            var componentPath = viewModel.ComponentPath;

            var uploadTask = new ClientTask<JobParameterDto, UploadComponentClientTaskResultDto>(
                component.ServerId,
                (data, ct) => UploadComponentTaskAsync(data, componentPath, ct));

            clientJobScheduler.RegisterClientTask(uploadTask);

            try
            {
                // Marked as in transition before the call so the predicates turn off Update, Start
                // and Stop for this component while it runs.
                component.Status = ComponentStatusDto.UnknownTransition;

                ComponentUpdateResponseDto updateResult = await componentFacade.UpdateAsync(
                    new ComponentUpdateDto(component.ServerId, component.Id, viewModel.ComponentPathFileName, uploadTask.TaskId),
                    CancellationToken.None);

                if (updateResult.Result == JobStatus.Failed)
                {
                    Log.Warn($"Failed to update component {component} to {viewModel.ComponentPathFileName} on {component.ServerId}.");
                    UnregisterUploadTaskAndShowErrorMessageToUser(Resources.ComponentUpdateDialog_Error, Resources.ComponentUpdateDialog_Header, uploadTask);
                    return;
                }

                await AddOrUpdateComponentAsync(component.ServerId, updateResult.ComponentId, CancellationToken.None);
            }
            catch (CommunicationException e)
            {
                Log.Warn($"Lost connection to server while updating component: {e}");
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to update component {component} to {viewModel.ComponentPathFileName} on {component.ServerId}: {e}");
                UnregisterUploadTaskAndShowErrorMessageToUser(Resources.ComponentUpdateDialog_Error, Resources.ComponentUpdateDialog_Header, uploadTask);
            }
        }

        /// <summary>
        /// Unregisters the upload task, then shows a warning box with OK only.
        /// </summary>
        private void UnregisterUploadTaskAndShowErrorMessageToUser(string messageBoxText, string caption, ClientTask<JobParameterDto, UploadComponentClientTaskResultDto> uploadTask)
        {
            clientJobScheduler.UnRegisterClientTask(uploadTask);
            viewService.ShowMessageBox(this, messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Runs when the server job calls back with the task id: uploads the local file to the
        /// server named in the task data and wraps the returned file in the result DTO.
        /// </summary>
        private async Task<UploadComponentClientTaskResultDto> UploadComponentTaskAsync(ClientTaskData<JobParameterDto> data, string componentPath, CancellationToken ct)
        {
            var componentFile = await fileTransfer.TryUploadFileAsync(data.ServerId, componentPath, ct);
            return new UploadComponentClientTaskResultDto
            {
                Component = new UploadComponentDto(componentFile)
            };
        }

        /// <summary>
        /// Confirmation defaults to No. Selected components are marked Uninstalling before the
        /// call; those listed in the responses are then removed from the collection.
        /// </summary>
        private async Task UninstallComponentAsync()
        {
            if (!ShowConfirmDialog(Resources.ConfirmRemoveComponentsTitle, Resources.ConfirmRemoveComponentsMessage, UserInteractionTelemetryResources.RemoveSelectedComponent, MessageBoxResult.No))
            {
                return;
            }

            try
            {
                UpdateStatusForSelectedComponents(ComponentStatusDto.Uninstalling);
                var results = await componentFacade.UninstallAsync(SelectedComponents.Select(p => new ComponentIdDto(p.ServerId, p.Id)).ToList(), CancellationToken.None);
                RemoveComponents(results);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to uninstall component: {e}");
            }
        }

        /// <summary>
        /// Any component listed among a server's result keys is removed, whatever value is stored
        /// for it.
        /// </summary>
        private void RemoveComponents(IReadOnlyList<ComponentStatusChangeResponseDto> serverResponses)
        {
            // Keyed by the server id's string form; each server must appear at most once in the
            // responses, since Dictionary.Add throws on a duplicate key.
            var componentsToRemove = new Dictionary<string, List<string>>();
            foreach (ComponentStatusChangeResponseDto serverResponse in serverResponses)
            {
                var components = serverResponse.Results.Keys.ToList();
                componentsToRemove.Add(serverResponse.ServerId.ToString(), components);
            }

            Components.SyncLock.Write(() =>
            {
                Components.Where(c => componentsToRemove.ContainsKey(c.ServerId.ToString())
                                      && componentsToRemove[c.ServerId.ToString()].Contains(c.Id))
                    .ToList()
                    .ForEach(c => Components.Remove(c));
            });

            UpdateDataAvailabilityStatus();
            RefreshButtons();
        }

        /// <summary>
        /// Leaves out selected components that need internet on a server that refuses it, marks the
        /// rest Starting, and sends one start request for them.
        /// </summary>
        private async Task StartComponentAsync()
        {
            if (!ShowConfirmDialog(Resources.ConfirmStartComponentsTitle, Resources.ConfirmStartComponentsMessage, UserInteractionTelemetryResources.StartSelectedComponent))
            {
                return;
            }

            try
            {
                var componentsThatCannotBeStarted = await GetComponentsWithUnfulfilledRequirementsAsync();
                if (componentsThatCannotBeStarted.Any())
                {
                    Log.Info($"The following components cannot be started because internet is disabled on the server {string.Join(", ", componentsThatCannotBeStarted)}");
                }

                // Example: A and B need internet on a server that refuses it and C does not; only
                // C is marked and started.
                var componentsThatCanBeStarted = SelectedComponents.Except(componentsThatCannotBeStarted).AsReadOnly();
                foreach (var component in componentsThatCanBeStarted)
                {
                    // Components using UseNatsStatus get their status from
                    // OnComponentStatusUpdated, so they are not set to Starting here.
                    if (!component.UseNatsStatus)
                    {
                        component.Status = ComponentStatusDto.Starting;
                    }
                }

                await componentFacade.StartAsync(
                    componentsThatCanBeStarted.Select(p => new ComponentIdDto(p.ServerId, p.Id)).ToList(),
                    CancellationToken.None);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to start component: {e}");
            }
        }

        private async Task StopComponentAsync()
        {
            if (!ShowConfirmDialog(Resources.ConfirmStopComponentsTitle, Resources.ConfirmStopComponentsMessage, UserInteractionTelemetryResources.StopSelectedComponent))
            {
                return;
            }

            try
            {
                // As with start, components whose status arrives through OnComponentStatusUpdated
                // keep their current status.
                foreach (var component in SelectedComponents.Where(component => component.UseNatsStatus == false))
                {
                    component.Status = ComponentStatusDto.Stopping;
                }

                await componentFacade.StopAsync(SelectedComponents.Select(p => new ComponentIdDto(p.ServerId, p.Id)).ToList(), CancellationToken.None);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to stop component: {e}");
            }
        }

        /// <summary>
        /// Returns true only when the user answers Yes; defaultResult picks the preselected button.
        /// </summary>
        private bool ShowConfirmDialog(string title, string message, string telemetryName, MessageBoxResult defaultResult = MessageBoxResult.Yes)
        {
            var messageBoxResult = viewService.ShowMessageBoxWithTelemetry(this, message, title, MessageBoxButton.YesNo, MessageBoxImage.Question, defaultResult, telemetryName);
            return messageBoxResult == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Wakes the refresh loop if it is waiting, so the next poll runs without the full delay.
        /// </summary>
        private void TriggerEarlyRefresh()
        {
            abortRefreshDelayEvent.Set();
        }

        /// <summary>
        /// Sets a status on every selected component so the view and predicates change before the
        /// server answers.
        /// </summary>
        private void UpdateStatusForSelectedComponents(ComponentStatusDto newStatus)
        {
            foreach (var component in SelectedComponents)
            {
                component.Status = newStatus;
            }
        }

        /// <summary>
        /// Returns the selected components that need internet on a server where internet access is
        /// not allowed; empty when the feature toggle is off.
        /// </summary>
        private async Task<IReadOnlyList<ComponentViewModel>> GetComponentsWithUnfulfilledRequirementsAsync()
        {
            if (!DevelopmentFeatures.EnableAllowInternetAccessCheckBox)
            {
                return new List<ComponentViewModel>();
            }

            var componentsThatRequireInternet = SelectedComponents
                .Where(component => component.RequiresInternet)
                .AsReadOnly();

            // One permission request per distinct server, not one per component.
            var allowInternetTasksForServerId = componentsThatRequireInternet
                .Select(component => component.ServerId)
                .Distinct()
                .ToDictionary(
                    serverId => serverId,
                    serverId => internetPermissionFacade.GetAllowInternetAccessAsync(serverId, CancellationToken.None));

            // Once all requests have completed, the Result reads below do not block.
            await Task.WhenAll(allowInternetTasksForServerId.Values);

            return componentsThatRequireInternet
                .Where(component => !allowInternetTasksForServerId[component.ServerId].Result)
                .AsReadOnly();
        }

        /// <summary>
        /// Asks WPF's CommandManager, on the UI thread, to raise RequerySuggested so the commands
        /// re-evaluate their predicates.
        /// </summary>
        private void RefreshButtons()
        {
            dispatcherService.DispatchOnUIThread(CommandManager.InvalidateRequerySuggested);
        }

        /// <summary>
        /// Cancels and disposes any earlier source, then starts a new loop on the thread pool.
        /// </summary>
        private void StartRefreshTask()
        {
            Log.Debug("Starting getting component data.");
            refreshTaskCts?.Cancel();
            refreshTaskCts?.Dispose();
            refreshTaskCts = new CancellationTokenSource();
            refreshTask = Task.Run(async () =>
            {
                // The first fetch on an empty list merges full server data before any
                // per-component status queries run.
                if (!Components.Any())
                {
                    await GetComponentListAndUpdateUIAsync(refreshTaskCts.Token);
                }

                // Each pass polls once, then waits on the event; the wait ends by a signal, by the
                // five-second timeout or by stop.
                while (!refreshTaskCts.IsCancellationRequested)
                {
                    await GetComponentsAsync(refreshTaskCts.Token);
                    // A new timeout source each pass, linked with the stop token so either one
                    // ends the wait.
                    using var delayedCancellationTokenSource = new CancellationTokenSource(RefreshComponentsDelay);
                    using var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(
                        delayedCancellationTokenSource.Token,
                        refreshTaskCts.Token);
                    try
                    {
                        await abortRefreshDelayEvent.WaitAsync(linkedTokenSource.Token);
                    }
                    catch (OperationCanceledException)
                    {
                        // Timeout and stop both throw here; continue goes back to the loop
                        // condition, which ends the loop only when stop was requested.
                        continue;
                    }
                }
            }, refreshTaskCts.Token);
        }

        /// <summary>
        /// Cancels the loop and waits for it to finish; does nothing if the loop was never started.
        /// </summary>
        private async Task StopRefreshTaskAsync()
        {
            Log.Debug("Stopping getting component data");
            if (refreshTask == null)
            {
                return;
            }

            // CancelAsync is awaited before the loop itself, and a missing source gives a
            // completed task.
            await (refreshTaskCts?.CancelAsync() ?? Task.CompletedTask);
            try
            {
                // Cancellation ends the loop with OperationCanceledException, which is expected
                // here and swallowed.
                await refreshTask;
            }
            catch (OperationCanceledException)
            { }
        }
    }
}
