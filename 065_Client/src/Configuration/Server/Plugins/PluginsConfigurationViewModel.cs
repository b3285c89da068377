/*
 * Shows the plugins (components) installed on every server where the current user's cached
 * permissions allow system management, keeps that list current, and lets the user install, update,
 * uninstall, start and stop them. OnLoaded attaches the event handlers, OnLoadedAsync runs a first
 * fetch, OnNavigatedTo starts a background polling loop that OnNavigatedFrom cancels, and
 * OnUnloaded detaches the handlers again. Polling, server changes and status events all end in
 * GetPluginsAsync, which merges results into Plugins under a lock and updates existing view models
 * in place. Which command buttons are enabled follows from SelectedPlugins and the plugins'
 * statuses, and is re-queried whenever either changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using Client.Application.Jobs;
using Client.Application.Settings;
using Client.Common.Cache;
using Client.Common.FileTransferring;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Server.Plugins.InstallDialog;
using Client.Configuration.Server.Plugins.UpdateDialog;
using Client.Configuration.Server.UserPermission;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.Common.Jobs;
using WindowsClientApi.Services.Components;
using WindowsClientApi.Services.Components.JobResultsDto;

namespace Client.Configuration.Server.Plugins
{
    public class PluginsConfigurationViewModel : ServerConfigurationItemBase
    {
        /// <summary>
        /// The wait runs after each fetch has completed, so the real period is this delay plus
        /// however long the fetch took.
        /// </summary>
        private static readonly TimeSpan RefreshPluginsInterval = TimeSpan.FromSeconds(5);

        private readonly IGeneralUserSettings generalUserSettings;
        private readonly IComponentFacade componentFacade;
        private readonly IServerInformationService serverInformationService;
        private readonly IViewService viewService;
        private readonly IFileTransfer fileTransfer;
        private readonly IClientJobScheduler clientJobScheduler;
        private readonly IPluginFileSignature pluginFileSignature;
        private readonly IEventMessenger eventMessenger;
        private readonly IDispatcherService dispatcherService;
        private readonly DialogServerSelectionViewModelProvider dialogServerSelectionViewModelProvider;
        private readonly ICacheService cacheService;
        /// <summary>
        /// Owned by the polling loop and replaced on every StartRefreshTask, so only the newest
        /// loop can be cancelled through it.
        /// </summary>
        private CancellationTokenSource refreshTaskCts;
        /// <summary>
        /// Separate from the polling token: each RefreshValuesAsync cancels the previous on-demand
        /// fetch, so a slower, older fetch discards its result instead of overwriting a newer one.
        /// </summary>
        private CancellationTokenSource pluginCts;
        private Task refreshTask;
        /// <summary>
        /// Serializes merges, because the polling loop runs on the thread pool while event-driven
        /// refreshes can run at the same time.
        /// </summary>
        private readonly object pluginsUpdateLock = new object();

        /// <summary>
        /// Changed from the background polling thread as well as from UI-triggered refreshes, hence
        /// the concurrent collection.
        /// </summary>
        public IConcurrentObservableCollection<PluginViewModel> Plugins { get; } = new ConcurrentObservableCollection<PluginViewModel>();

        public PluginsConfigurationViewModel(IGeneralUserSettings generalUserSettings,
                                             IComponentFacade componentFacade,
                                             IServerInformationService serverInformationService,
                                             IViewService viewService,
                                             IFileTransfer fileTransfer,
                                             IClientJobScheduler clientJobScheduler,
                                             IPluginFileSignature pluginFileSignature,
                                             IEventMessenger eventMessenger,
                                             DialogServerSelectionViewModelProvider dialogServerSelectionViewModelProvider,
                                             ICacheService cacheService,
                                             IDispatcherService dispatcherService)
        {
            this.generalUserSettings = generalUserSettings;
            this.componentFacade = componentFacade;
            this.serverInformationService = serverInformationService;
            this.viewService = viewService;
            this.dialogServerSelectionViewModelProvider = dialogServerSelectionViewModelProvider;
            this.cacheService = cacheService;
            this.dispatcherService = dispatcherService;
            this.fileTransfer = fileTransfer;
            this.clientJobScheduler = clientJobScheduler;
            this.pluginFileSignature = pluginFileSignature;
            this.eventMessenger = eventMessenger;
            SelectedPlugins = new ObservableCollection<PluginViewModel>();
            // Install needs no selection, so it has no can-execute check; the other predicates are
            // re-evaluated only when RefreshButtons raises
            // CommandManager.InvalidateRequerySuggested.
            InstallCommand = new RelayCommandAsync(InstallPluginAsync);
            UninstallCommand = new RelayCommandAsync(UninstallPluginAsync, () => IsUninstallPluginEnabled);
            UpdateCommand = new RelayCommandAsync(UpdatePluginAsync, () => IsUpdatePluginEnabled);
            StartCommand = new RelayCommandAsync(StartPluginAsync, () => IsStartPluginEnabled);
            StopCommand = new RelayCommandAsync(StopPluginAsync, () => IsStopPluginEnabled);
        }

        public override string HelpTopic => "t10159866";

        public override string AutomationId => "plugins_config_item";

        public override string TelemetryName => UserInteractionTelemetryResources.PluginsConfig;

        public override string Title => Resources.Plugins;

        public override string ToolTip => Resources.Plugins;

        public override ConfigureItemId NavigationId => ConfigureItemId.Plugins;

        public ObservableCollection<PluginViewModel> SelectedPlugins
        {
            get { return Get<ObservableCollection<PluginViewModel>>(); }
            set { Set(value); }
        }

        public bool IsLoadingWhenEmptyPluginList
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public ICommand InstallCommand { get; }

        public ICommand UninstallCommand { get; }

        public ICommand UpdateCommand { get; }

        public ICommand StartCommand { get; }

        public ICommand StopCommand { get; }

        /// <summary>
        /// Any non-empty selection can be uninstalled, whatever the plugins' statuses.
        /// </summary>
        private bool IsUninstallPluginEnabled =>
            SelectedPlugins.Count >= 1;

        /// <summary>
        /// Exactly one plugin, and only in a settled state; for example, a single plugin in
        /// Upgrading status disables Update until a refresh reports Running or Stopped.
        /// </summary>
        private bool IsUpdatePluginEnabled => SelectedPlugins.Count == 1 && 
            SelectedPlugins.All(x => x.Status == ComponentStatusDto.Running || x.Status == ComponentStatusDto.Stopped);

        /// <summary>
        /// Every selected plugin must be Stopped; a selection mixing one Running and one Stopped
        /// plugin disables both Start and Stop.
        /// </summary>
        private bool IsStartPluginEnabled =>
            SelectedPlugins.Count >= 1 && SelectedPlugins.All(x => x.Status == ComponentStatusDto.Stopped);

        private bool IsStopPluginEnabled =>
            SelectedPlugins.Count >= 1 && SelectedPlugins.All(x => x.Status == ComponentStatusDto.Running);

        /// <summary>
        /// Every subscription made here is removed in OnUnloaded, so both methods must be kept in
        /// step.
        /// </summary>
        public override void OnLoaded()
        {
            base.OnLoaded();
            SelectedPlugins.CollectionChanged += OnPluginSelectionChanged;
            Plugins.CollectionChanged += OnPluginsCollectionChanged;
            serverInformationService.ServerAdded += OnServersChanged;
            serverInformationService.ServerRemoved += OnServersChanged;
            eventMessenger.Subscribe<ComponentStatusUpdatedEventArgs>(OnPluginStatusUpdated);
        }

        public override async Task OnLoadedAsync()
        {
            await base.OnLoadedAsync();
            // The loading indicator is shown only when there is nothing to display yet; on later
            // loads the old list stays visible while it refreshes.
            IsLoadingWhenEmptyPluginList = !Plugins.Any();
            await RefreshValuesAsync();
            // Cleared unconditionally, so it also goes false when no server qualifies and
            // GetPluginsAsync returns without fetching.
            IsLoadingWhenEmptyPluginList = false;
        }

        public override void OnNavigatedTo(bool initial)
        {
            base.OnNavigatedTo(initial);
            StartRefreshTask();
        }

        public override void OnNavigatedFrom(bool initial)
        {
            base.OnNavigatedFrom(initial);
            // The stop is not awaited, so navigation goes on while the loop winds down; a fetch
            // already in progress can still finish its merge.
            StopRefreshTaskAsync().FailOnFaulted();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            SelectedPlugins.CollectionChanged -= OnPluginSelectionChanged;
            Plugins.CollectionChanged -= OnPluginsCollectionChanged;
            serverInformationService.ServerAdded -= OnServersChanged;
            serverInformationService.ServerRemoved -= OnServersChanged;
            eventMessenger.Unsubscribe<ComponentStatusUpdatedEventArgs>(OnPluginStatusUpdated);
        }

        public override bool HasAccess(TotalUserPermissionsDto permissions)
        {
            // The page is available only when the base permission check passes and the Plugins
            // development feature toggle is on.
            return base.HasAccess(permissions) && CA.Core.FeatureToggling.DevelopmentFeatures.Plugins;
        }

        /// <summary>
        /// Keeps each plugin's PropertyChanged handler attached exactly while the plugin is in
        /// Plugins, so a status change on any listed plugin re-evaluates the buttons.
        /// </summary>
        private void OnPluginsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {                
                case NotifyCollectionChangedAction.Add:
                    foreach (var p in e.NewItems!.Cast<PluginViewModel>())
                    {
                        p.PropertyChanged += OnPluginPropertyChanged;
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var p in e.OldItems!.Cast<PluginViewModel>())
                    {
                        p.PropertyChanged -= OnPluginPropertyChanged;
                    }

                    break;
                case NotifyCollectionChangedAction.Replace:
                    foreach (var p in e.OldItems!.Cast<PluginViewModel>())
                    {
                        p.PropertyChanged -= OnPluginPropertyChanged;
                    }

                    foreach (var p in e.NewItems!.Cast<PluginViewModel>())
                    {
                        p.PropertyChanged += OnPluginPropertyChanged;
                    }

                    break;
                case NotifyCollectionChangedAction.Reset:
                    throw new InvalidOperationException("Collection should not be reset because we will not be able to unsubscribe to events.");
                // A move changes only the order, not which plugins are present, so no handler
                // needs to change.
                case NotifyCollectionChangedAction.Move:
                    break;
                default:
                    throw new ArgumentOutOfRangeException($"{e.Action} not supported");
            }
        }

        private void OnPluginPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshButtons();
        }

        private async Task GetPluginsAsync(CancellationToken ct)
        {
            // A server without a permission cache entry counts as not permitted, because the null
            // result falls back to false.
            var serversWithPermissions = serverInformationService
                .GetAllServerIds()
                .Where(s => cacheService.TryGetCache<IUserPermissionCache>(s)?.Permissions.CanManageSystem ?? false)
                .ToList();

            // Returning here leaves Plugins untouched, so entries already shown stay as they are
            // rather than being cleared.
            if (!serversWithPermissions.Any())
            {
                return;
            }

            IReadOnlyList<ComponentGetResponseDto> pluginsOnAllServers;
            try
            {
                pluginsOnAllServers = await componentFacade.GetComponentsAsync(serversWithPermissions.Select(s => new WindowsClientApi.Common.ServerManagement.ServerIdDto(s)).ToList(), ct).WhereCompleted();
                // Checked again after the await, so a fetch that was superseded or stopped throws
                // here and drops its result even when the facade call itself completed.
                ct.ThrowIfCancellationRequested();
            }
            catch (OperationCanceledException)
            {
                return;
            }

            lock (pluginsUpdateLock)
            {
                UpdatePluginsCollection(pluginsOnAllServers);
            }
        }

        /// <summary>
        /// Matches by IsSamePlugin and updates matches in place, so references held in
        /// SelectedPlugins stay live. For example, with A@s1 and B@s1 shown and the server
        /// returning A@s1 Running and C@s2, A's fields are updated, C is added and B is removed.
        /// </summary>
        private void UpdatePluginsCollection(IReadOnlyList<ComponentGetResponseDto> plugins)
        {
            var serverPlugins = plugins.Convert(ToViewModel);
            foreach (var serverPlugin in serverPlugins)
            {
                var clientPlugin = Plugins.FirstOrDefault(p => IsSamePlugin(p, serverPlugin));
                if (clientPlugin == null)
                {
                    Plugins.Add(serverPlugin);
                }
                else
                {
                    clientPlugin.Name = serverPlugin.Name;
                    clientPlugin.Version = serverPlugin.Version;
                    clientPlugin.Status = serverPlugin.Status;
                    clientPlugin.IsVerified = serverPlugin.IsVerified;
                    clientPlugin.ServerName = serverPlugin.ServerName;
                }
            }

            // The ToList snapshot is needed because removing from Plugins while enumerating it
            // would invalidate the enumeration.
            Plugins
                .Where(clientPlugin => serverPlugins.Any(p => IsSamePlugin(p, clientPlugin)) == false)
                .ToList()
                .ForEach(plugin => Plugins.Remove(plugin));
        }

        /// <summary>
        /// Id alone is not enough: the same plugin Id on two servers is treated as two separate
        /// entries.
        /// </summary>
        internal static bool IsSamePlugin(PluginViewModel plugin1, PluginViewModel plugin2)
        {
            return plugin1.Id == plugin2.Id && plugin1.ServerId == plugin2.ServerId;
        }

        /// <summary>
        /// Any status event triggers a full refresh of all permitted servers rather than patching
        /// the single plugin.
        /// </summary>
        private void OnPluginStatusUpdated(ComponentStatusUpdatedEventArgs obj)
        {
            RefreshValuesAsync().FailOnFaulted();
        }

        private PluginViewModel ToViewModel(ComponentGetResponseDto dto)
        {
            var serverId = new ServerId(dto.ServerId);
            // If the server is not known here, ServerName ends up null for this plugin.
            var serverInfo = serverInformationService.TryGetServerInformation(serverId);

            return new PluginViewModel(
                dto.Id,
                dto.Name,
                dto.Version,
                dto.Status,
                dto.IsVerified,
                serverId,
                serverInfo?.Name);
        }

        private void OnServersChanged(object sender, ServersChangedEventArgs e)
        {
            RefreshValuesAsync().FailOnFaulted();
        }

        private void OnPluginSelectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RefreshButtons();
        }

        /// <summary>
        /// Nothing happens unless the dialog returns true. The upload is registered as a client
        /// task whose id goes to the install request, so the file is transferred when that task
        /// runs.
        /// </summary>
        private async Task InstallPluginAsync()
        {
            var viewModel = new PluginInstallDialogViewModel(generalUserSettings, viewService, pluginFileSignature, dialogServerSelectionViewModelProvider);
            if (viewService.ShowDialog<PluginInstallDialog>(this, viewModel) == true)
            {
                var serverId = viewModel.ServerSelectionViewModel.SelectedServerId;
                var pluginPath = viewModel.PluginPath;
                // The path is copied out of the dialog view model before the lambda, so the upload
                // uses the file chosen when the dialog closed.
                var uploadTask = new ClientTask<JobParameterDto, UploadComponentClientTaskResultDto>(serverId, (data, ct) => UploadPluginTaskAsync(data, pluginPath, ct));
                clientJobScheduler.RegisterClientTask(uploadTask);
                try
                {
                    var installResult = await componentFacade.InstallAsync(
                        new ComponentInstallDto(serverId, viewModel.PluginPathFileName, uploadTask.TaskId));
                    // Only an explicit Failed result or an exception unregisters the upload task;
                    // any other result leaves it registered with the scheduler.
                    if (installResult.Result == WindowsClientApi.Common.Jobs.JobStatus.Failed)
                    {
                        Log.Warn($"Failed to install plugin {viewModel.PluginPathFileName} on {serverId}.");
                        UnregisterUploadTaskAndShowErrorMessageToUser(Resources.PluginInstallDialog_Error, Resources.PluginInstallDialog_Header, uploadTask);
                    }
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn($"Failed to install plugin {viewModel.PluginPathFileName} on {serverId}: {e}");
                    UnregisterUploadTaskAndShowErrorMessageToUser(Resources.PluginInstallDialog_Error, Resources.PluginInstallDialog_Header, uploadTask);
                };
            }
        }

        /// <summary>
        /// Acts on the first selected plugin only; UpdateCommand is enabled only when exactly one
        /// plugin is selected.
        /// </summary>
        private async Task UpdatePluginAsync()
        {
            var plugin = SelectedPlugins.FirstOrDefault();
            if (plugin == null)
            {
                return;
            }

            var viewModel = new PluginUpdateDialogViewModel(generalUserSettings, viewService, pluginFileSignature);
            if (viewService.ShowDialog<PluginUpdateDialog>(this, viewModel) == true)
            {
                var pluginPath = viewModel.PluginPath;
                var uploadTask = new ClientTask<JobParameterDto, UploadComponentClientTaskResultDto>(plugin.ServerId, (data, ct) => UploadPluginTaskAsync(data, pluginPath, ct));
                clientJobScheduler.RegisterClientTask(uploadTask);
                try
                {
                    // Set optimistically before the server call so the buttons disable at once;
                    // the next fetch overwrites it with the server's real status, including after
                    // a failure.
                    plugin.Status = ComponentStatusDto.Upgrading;
                    var installResult = await componentFacade.UpdateAsync(
                        new ComponentUpdateDto(plugin.ServerId, plugin.Id, viewModel.PluginPathFileName, uploadTask.TaskId));
                    if (installResult.Result == WindowsClientApi.Common.Jobs.JobStatus.Failed)
                    {
                        Log.Warn($"Failed to update plugin {plugin} to {viewModel.PluginPathFileName} on {plugin.ServerId}.");
                        UnregisterUploadTaskAndShowErrorMessageToUser(Resources.PluginUpdateDialog_Error, Resources.PluginUpdateDialog_Header, uploadTask);
                    }
                }
                catch (Exception e) when (e.IsNotFatal())
                {
                    Log.Warn($"Failed to update plugin {plugin} to {viewModel.PluginPathFileName} on {plugin.ServerId}: {e}");
                    UnregisterUploadTaskAndShowErrorMessageToUser(Resources.PluginUpdateDialog_Error, Resources.PluginUpdateDialog_Header, uploadTask);
                }
            }
        }
        /// <summary>
        /// Removes the upload task from the scheduler after a failed install or update, then tells
        /// the user with a warning box.
        /// </summary>
        private void UnregisterUploadTaskAndShowErrorMessageToUser(string messageBoxText, string caption, ClientTask<JobParameterDto, UploadComponentClientTaskResultDto> uploadTask)
        {
            clientJobScheduler.UnRegisterClientTask(uploadTask);

            viewService.ShowMessageBox(this, messageBoxText, caption, MessageBoxButton.OK, MessageBoxImage.Warning);
        }
        private async Task<UploadComponentClientTaskResultDto> UploadPluginTaskAsync(ClientTaskData<JobParameterDto> data, string pluginPath, CancellationToken ct)
        {
            // Uploads to the server carried in the task data and wraps whatever TryUploadFileAsync
            // returns as the task result.
            return new UploadComponentClientTaskResultDto { Component = new UploadComponentDto(await fileTransfer.TryUploadFileAsync(data.ServerId, pluginPath, ct)) };
        }
        
        private async Task UninstallPluginAsync()
        {
            // Defaults to No, unlike Start and Stop which default to Yes, so pressing Enter does
            // not remove plugins.
            if (!ShowConfirmDialog(
                    Resources.ConfirmRemovePluginsTitle,
                    Resources.ConfirmRemovePluginsMessage,
                    UserInteractionTelemetryResources.RemoveSelectedPlugin,
                    defaultResult: MessageBoxResult.No))
            {
                return;
            }

            try
            {
                // Statuses change before the call. A failure is only logged, with no message box,
                // and the shown status stays until the next poll or status event replaces it.
                UpdateStatusForSelectedPlugins(ComponentStatusDto.Uninstalling);
                await componentFacade.UninstallAsync(SelectedPlugins
                    .Select(p => new ComponentIdDto(p.ServerId, p.Id)).ToList());
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to uninstall plugin: {e}");
            }
        }

        private async Task StartPluginAsync()
        {
            if (!ShowConfirmDialog(
                    Resources.ConfirmStartPluginsTitle,
                    Resources.ConfirmStartPluginsMessage,
                    UserInteractionTelemetryResources.StartSelectedPlugin))
            {
                return;
            }

            try
            {
                UpdateStatusForSelectedPlugins(ComponentStatusDto.Starting);
                // One request carries the whole selection; the selected ServerId/Id pairs may span
                // several servers.
                await componentFacade.StartAsync(SelectedPlugins.Select(p => new ComponentIdDto(p.ServerId, p.Id))
                    .ToList());
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to start plugin: {e}");
            }
        }

        private async Task StopPluginAsync()
        {
            if (!ShowConfirmDialog(
                    Resources.ConfirmStopPluginsTitle,
                    Resources.ConfirmStopPluginsMessage,
                    UserInteractionTelemetryResources.StopSelectedPlugin))
            {
                return;
            }

            try
            {
                UpdateStatusForSelectedPlugins(ComponentStatusDto.Stopping);
                await componentFacade.StopAsync(SelectedPlugins.Select(p => new ComponentIdDto(p.ServerId, p.Id))
                    .ToList());
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to stop plugin: {e}");
            }
        }

        /// <summary>
        /// Only an explicit Yes counts as confirmation; No, or any other result, returns false.
        /// </summary>
        private bool ShowConfirmDialog(string title, string message, string telemetryName, MessageBoxResult defaultResult = MessageBoxResult.Yes)
        {
            var result = viewService.ShowMessageBoxWithTelemetry(this, message, title, MessageBoxButton.YesNo, MessageBoxImage.Question, defaultResult, telemetryName);
            return result == MessageBoxResult.Yes;
        }

        private async Task RefreshValuesAsync()
        {
            // Cancels and disposes any fetch started by an earlier call before starting a new one;
            // the polling loop's token is not affected.
            pluginCts?.Cancel();
            pluginCts?.Dispose();
            pluginCts = new CancellationTokenSource();

            await GetPluginsAsync(pluginCts.Token);
        }

        /// <summary>
        /// Changes the local status at once; these changes raise PropertyChanged, which in turn
        /// re-evaluates the command buttons.
        /// </summary>
        private void UpdateStatusForSelectedPlugins(ComponentStatusDto newStatus)
        {
            foreach (var plugin in SelectedPlugins)
            {
                plugin.Status = newStatus;
            }
        }

        private void RefreshButtons()
        {
            // Dispatched because plugin PropertyChanged can fire on the polling thread, while
            // command re-query must happen on the UI thread.
            dispatcherService.DispatchOnUIThread(CommandManager.InvalidateRequerySuggested);
        }

        private void StartRefreshTask()
        {
            // Cancelling an existing loop first means navigating to the page again never leaves
            // two polling loops running.
            refreshTaskCts?.Cancel();
            refreshTaskCts?.Dispose();
            refreshTaskCts = new CancellationTokenSource();
            var refreshToken = refreshTaskCts.Token;

            // Passing the token to Task.Run means the loop does not start at all if it was
            // cancelled before being scheduled.
            refreshTask = Task.Run(
                async () =>
                {
                    while (!refreshToken.IsCancellationRequested)
                    {
                        await GetPluginsAsync(refreshToken);
                        // On cancellation Task.Delay throws OperationCanceledException, which ends
                        // the loop; GetPluginsAsync itself returns quietly on cancellation.
                        await Task.Delay(RefreshPluginsInterval, refreshToken);
                    }
                }, refreshToken);
        }

        private async Task StopRefreshTaskAsync()
        {
            // Null until the page has been navigated to at least once.
            if (refreshTask == null)
            {
                return;
            }

            refreshTaskCts?.Cancel();
            try
            {
                // Awaiting makes sure the loop has really ended; the cancellation exception is
                // expected, while any other exception goes on to the caller.
                await refreshTask;
            }
            catch (OperationCanceledException)
            {
                // ignore
            }
        }
    }
}
