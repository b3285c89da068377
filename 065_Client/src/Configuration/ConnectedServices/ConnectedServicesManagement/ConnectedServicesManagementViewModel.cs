/*
 * Shows, for the server picked in the server selection control, its licensing connectivity mode,
 * its cloud site registration, the state of two onboarding toggles and warnings for cloud-related
 * components that are not running. OnLoadedAsync subscribes to the selection, connection,
 * connectivity, registration, toggle and component events and then runs SwapToServerAsync, which
 * reloads all of this through the injected services; OnUnloaded undoes the subscriptions and
 * cancels pending work. Each event handler drops events for servers other than the selected one
 * and refreshes only its own part, with the slower refreshes run on the thread pool. A shared
 * CancellationTokenSource, replaced on every swap under a lock, makes earlier loads stop before
 * they write results. The cached site registration tells the component handlers which component
 * IDs belong to the selected server.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Mvvm;
using Client.Common.LicenseHandlingNew;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.Telemetering;
using Client.Configuration.ConnectedServices.ConnectedServicesManagement.Private;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.SiteRegistration.Dtos;
using WindowsClientApi.Services.Cloud.Onboarding;
using WindowsClientApi.Services.Cloud.Onboarding.Dtos;
using WindowsClientApi.Services.Cloud.Onboarding.Events;
using WindowsClientApi.Services.Components;
using Client.Common.SiteRegistration;

namespace Client.Configuration.ConnectedServices.ConnectedServicesManagement
{
    /// <summary>
    /// View model for the <see cref="ConnectedServicesManagementView"/>.
    /// </summary>
    public class ConnectedServicesManagementViewModel : ConnectedServicesConfigurationItemBase
    {
        /// <summary>
        /// Fallback display names, used when the server reports a component status with an empty
        /// name or reports no status at all for a component ID taken from the site registration.
        /// </summary>
        public const string CloudServiceBackupName = "TELVONEX Cloud Service";
        public const string UplinkBackupName = "TELVONEX Uplink";
        public const string WebRTCBackupName = "WebRTC";
        public const string AppWorkspaceBackupName = "TELVONEX App Workspace";

        private readonly IEventMessenger eventMessenger;
        private readonly IServerInformationService serverInformationService;
        private readonly IConnectivityStatusService connectivityStatusService;
        private readonly ISiteRegistrationService siteRegistrationService;

        private readonly IComponentFacade componentFacade;
        private readonly ICloudOnboardingFacade cloudOnboardingFacade;

        /// <summary>
        /// Guards cts, which is replaced by ResetCancellationToken, cleared by CancelAndDisposeCts
        /// and read by GetCurrentCancellationToken, from the UI thread and from thread-pool tasks
        /// alike.
        /// </summary>
        private readonly object cancellationTokenSourceLock = new();
        private CancellationTokenSource? cts = null;

        /// <summary>
        /// Set by SwapToServerAsync and OnSiteRegistrationChanged; null means no registration is
        /// known, so no component IDs are checked and the component warnings stay clear.
        /// </summary>
        private SiteRegistrationInformationDto? cachedSiteRegistrationInformation = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectedServicesManagementViewModel"/> class.
        /// </summary>
        /// <param name="viewService"> Service handling windows associated with this view and/or viewmodel. </param>
        /// <param name="connectionStatusControlViewModelProvider">The factory to create the child view model.</param>
        /// <param name="connectionConfigurationControlViewModelProvider">The factory to create the child view model.</param>
        /// <param name="serverSelectionControlViewModel">View model for the server selection combobox.</param>
        /// <param name="eventMessenger">The event messenger.</param>
        /// <param name="serverInformationService">The server information service.</param>
        /// <param name="connectivityStatusService">The connectivity status service.</param>
        /// <param name="siteRegistrationService">The site registration service.</param>
        /// <param name="componentFacade"> The component facade. </param>
        /// <param name="cloudOnboardingFacade"> The cloud onboarding facade. </param>
        public ConnectedServicesManagementViewModel(
            IViewService viewService,
            Func<ConnectionStatusControlViewModel> connectionStatusControlViewModelProvider,
            Func<ConnectionConfigurationControlViewModel> connectionConfigurationControlViewModelProvider,
            IConfigServerSelectionControlViewModel serverSelectionControlViewModel,
            IEventMessenger eventMessenger,
            IServerInformationService serverInformationService,
            IConnectivityStatusService connectivityStatusService,
            ISiteRegistrationService siteRegistrationService,
            IComponentFacade componentFacade,
            ICloudOnboardingFacade cloudOnboardingFacade)
            : base(viewService)
        {
            // Each child view model is created once per instance, so later server swaps update
            // these same objects instead of replacing them.
            ConnectionStatusControlViewModel = connectionStatusControlViewModelProvider.Invoke();
            ConnectionConfigurationControlViewModel = connectionConfigurationControlViewModelProvider.Invoke();

            ServerSelectionViewModel = serverSelectionControlViewModel;
            ServerSelectionViewModel.HasPermission = HasAccess;
            this.eventMessenger = eventMessenger;
            this.serverInformationService = serverInformationService;
            this.connectivityStatusService = connectivityStatusService;
            this.siteRegistrationService = siteRegistrationService;
            this.componentFacade = componentFacade;
            this.cloudOnboardingFacade = cloudOnboardingFacade;
        }

        /// <inheritdoc />
        public override string HelpTopic => "manage-connected-services";

        /// <inheritdoc />
        public override string AutomationId => "manage_connected_services";

        /// <inheritdoc />
        public override string TelemetryName => UserInteractionTelemetryResources.ConnectedServiceManagement;

        /// <inheritdoc />
        public override string Title => Resources.Cloud_Management;

        /// <inheritdoc />
        public override string ToolTip => Resources.Configuration_CloudManagement_Tooltip;

        /// <inheritdoc/>
        public override ConfigureItemId NavigationId => ConfigureItemId.CloudManagement;

        /// <inheritdoc/>
        public override ProductionStatus ProductionStatus => ProductionStatus.Stable;

        /// <summary>
        /// The server selection view model
        /// </summary>
        public IConfigServerSelectionControlViewModel ServerSelectionViewModel
        {
            // Init-only, so the control instance assigned in the constructor stays the one whose
            // events are subscribed and unsubscribed.
            get => Get<IConfigServerSelectionControlViewModel>();
            private init => Set(value);
        }

        /// <summary>
        /// Gets a value indicating whether currently selected server is connected.
        /// </summary>
        public bool IsSelectedServerConnected
        {
            // Written by SwapToServerAsync and by the connection state handler, which means it may
            // be set from a thread-pool task as well as from the UI thread.
            get => Get<bool>();
            private set => Set(value);
        }

        /// <summary>
        ///  The connection status control view model
        /// </summary>
        public ConnectionStatusControlViewModel ConnectionStatusControlViewModel
        {
            get => Get<ConnectionStatusControlViewModel>();
            set => Set(value);
        }

        /// <summary>
        ///  The connection configuration control view model
        /// </summary>
        public ConnectionConfigurationControlViewModel ConnectionConfigurationControlViewModel
        {
            get => Get<ConnectionConfigurationControlViewModel>();
            set => Set(value);
        }

        /// <inheritdoc/>
        public override async Task OnLoadedAsync()
        {
            // The base class is loaded first, before any handler can run against this instance.
            await base.OnLoadedAsync();

            // The handlers are attached before the first swap, so changes that arrive while it is
            // loading are still applied; every handler checks the server ID against the current
            // selection.
            ServerSelectionViewModel.ServerSelectionChanged += OnSelectedServerChanged;
            ServerSelectionViewModel.SelectedServerConnectionStateChanged += OnSelectedServerConnectionStateChanged;
            connectivityStatusService.ConnectivityStatusChanged += OnConnectivityStatusChanged;
            siteRegistrationService.SiteRegistrationChanged += OnSiteRegistrationChanged;
            eventMessenger.Subscribe<OnboardingToggleStatusChangedEventArgs>(OnOnboardingToggleStatusChanged);
            eventMessenger.Subscribe<ComponentStatusUpdatedEventArgs>(OnComponentStatusUpdated);

            // With no server selected nothing is fetched; a later selection change raises
            // ServerSelectionChanged, which starts the swap.
            var selectedServerId = ServerSelectionViewModel.SelectedServerId;
            if (selectedServerId != ServerId.Empty)
            {
                await SwapToServerAsync(selectedServerId);
            }
        }

        /// <inheritdoc/>
        public override void OnUnloaded()
        {
            // Mirrors the subscriptions in OnLoadedAsync exactly, so the services and the
            // messenger stop calling into an unloaded view model.
            ServerSelectionViewModel.ServerSelectionChanged -= OnSelectedServerChanged;
            ServerSelectionViewModel.SelectedServerConnectionStateChanged -= OnSelectedServerConnectionStateChanged;
            connectivityStatusService.ConnectivityStatusChanged -= OnConnectivityStatusChanged;
            siteRegistrationService.SiteRegistrationChanged -= OnSiteRegistrationChanged;
            eventMessenger.Unsubscribe<OnboardingToggleStatusChangedEventArgs>(OnOnboardingToggleStatusChanged);
            eventMessenger.Unsubscribe<ComponentStatusUpdatedEventArgs>(OnComponentStatusUpdated);

            // Cancels a swap or refresh that is still in flight; refreshes started after this
            // point get CancellationToken.None from GetCurrentCancellationToken.
            CancelAndDisposeCts();

            base.OnUnloaded();
        }

        private void OnSelectedServerChanged(object? sender, ServerSelectionChangedEventArgs eventArgs)
        {
            // Clearing the selection does not reset the view; the previous server's data stays
            // shown.
            if (eventArgs.SelectedServerId == ServerId.Empty)
            {
                return;
            }

            // The swap runs on the thread pool, so the event raiser is not held up by the network
            // calls; any exception from it is logged as a warning by the catch below.
            Task.Run(async () =>
            {
                try
                {
                    var newServer = eventArgs.SelectedServerId;
                    await SwapToServerAsync(newServer);
                    Log.Debug($"Selected server changed to '{newServer}'");
                }
                catch (Exception ex)
                {
                    Log.Warn($"Failed to react to selected server change: {ex}");
                }
            }).CrashOnFaulted();
        }

        private void OnSelectedServerConnectionStateChanged(object? sender, ServerConnectionStateChangedEventArgs eventArgs)
        {
            // Connection changes for servers other than the selected one are ignored.
            if (eventArgs.ServerId != ServerSelectionViewModel.SelectedServerId)
            {
                return;
            }

            var serverConnectionState = eventArgs.NewConnectionState;
            // Only a change to Connected triggers a full reload; any other state just clears the
            // flag and keeps the data already shown.
            IsSelectedServerConnected = serverConnectionState == ServerConnectionState.Connected;
            if (IsSelectedServerConnected)
            {
                Task.Run(async () =>
                {
                    try
                    {
                        await SwapToServerAsync(eventArgs.ServerId);
                    }
                    catch (Exception ex)
                    {
                        Log.Warn($"Failed to refresh client state after reconnect: {ex}");
                    }
                }).CrashOnFaulted();
            }

            Log.Debug($"Selected server ('{ServerSelectionViewModel.SelectedServerId}') status changed to '{serverConnectionState}'");
        }

        private void OnConnectivityStatusChanged(object? sender, EventArgs<ConnectivityStatus> eventArgs)
        {
            if (eventArgs.Data.ServerId != ServerSelectionViewModel.SelectedServerId)
            {
                return;
            }

            // The toggle shows automatic mode, so it is the inverse of IsForceOffline: a status
            // with IsForceOffline true turns the toggle off.
            var newConnectivityStatus = !eventArgs.Data.IsForceOffline;
            ConnectionConfigurationControlViewModel.LicenseManagerToggle = newConnectivityStatus;

            var newConnectivityMode = newConnectivityStatus ? "automatic" : "manual";
            Log.Debug($"Selected server ('{ServerSelectionViewModel.SelectedServerId}') licensing mode changed to '{newConnectivityMode}'");
        }

        private void OnSiteRegistrationChanged(object? sender, EventArgs<SiteRegistrationInformationDto> eventArgs)
        {
            // The DTO carries a plain Guid, so the selected ServerId is cast to Guid for the
            // comparison.
            if (eventArgs.Data.ServerId != (Guid)ServerSelectionViewModel.SelectedServerId)
            {
                return;
            }

            // The cache is replaced first, so that component status events arriving afterwards are
            // matched against the new component IDs.
            cachedSiteRegistrationInformation = eventArgs.Data;
            ConnectionConfigurationControlViewModel.UpdateSiteRegistration(cachedSiteRegistrationInformation);

            var registrationStatus = eventArgs.Data.RegistrationStatus.ToRegistrationStatus();
            ConnectionStatusControlViewModel.RegistrationStatus = registrationStatus;
            ConnectionStatusControlViewModel.OrganizationName = cachedSiteRegistrationInformation.OrganizationName;

            Log.Debug($"Selected server ('{ServerSelectionViewModel.SelectedServerId}') registration status changed to '{registrationStatus}'");
        }

        private void OnOnboardingToggleStatusChanged(OnboardingToggleStatusChangedEventArgs eventArgs)
        {
            if (eventArgs.ServerId != (Guid)ServerSelectionViewModel.SelectedServerId)
            {
                return;
            }

            // The refresh takes the token of the current swap, so a later swap cancels it, and
            // UpdateToggleStatusAsync also discards the result if the selection has changed in the
            // meantime.
            Task.Run(async () =>
            {
                try
                {
                    await UpdateToggleStatusAsync(ServerSelectionViewModel.SelectedServerId, GetCurrentCancellationToken());
                }
                catch (Exception ex)
                {
                    Log.Warn($"Failed to react to onboarding toggle status update: {ex}");
                }
            }).CrashOnFaulted();
        }

        private void OnComponentStatusUpdated(ComponentStatusUpdatedEventArgs eventArgs)
        {
            // Also covers null event args: the null-conditional access then yields null, which
            // IsNullOrEmpty treats as empty.
            if (string.IsNullOrEmpty(eventArgs?.ComponentId))
            {
                return;
            }

            if (eventArgs.ServerId != (Guid)ServerSelectionViewModel.SelectedServerId)
            {
                return;
            }

            // With no cached registration every comparison is against null, and since ComponentId
            // is non-empty here, none match and the event is ignored.
            var isRequiredComponent = eventArgs.ComponentId == cachedSiteRegistrationInformation?.CloudServiceComponentId
                                  || eventArgs.ComponentId == cachedSiteRegistrationInformation?.UplinkComponentId
                                  || eventArgs.ComponentId == cachedSiteRegistrationInformation?.WebRtcComponentId;

            var isRelatedComponent = eventArgs.ComponentId == cachedSiteRegistrationInformation?.AppWorkspaceComponentId;

            // Components outside both groups do not affect any warning.
            if (!isRequiredComponent && !isRelatedComponent)
            {
                return;
            }

            Task.Run(async () =>
            {
                try
                {
                    // The selection is read again when the task runs, so the fetch targets the
                    // server that is selected at that moment.
                    var serverId = ServerSelectionViewModel.SelectedServerId;

                    // Only the group that contains the changed component is fetched again; the
                    // other group's warning is left as it is.
                    if (isRequiredComponent)
                    {
                        var nonRunningRequired = await FetchNonRunningRequiredComponentsAsync(serverId, GetCurrentCancellationToken());
                        UpdateRequiredComponentWarnings(nonRunningRequired);
                    }

                    if (isRelatedComponent)
                    {
                        var nonRunningRelated = await FetchNonRunningRelatedComponentsAsync(serverId, GetCurrentCancellationToken());
                        UpdateRelatedComponentWarnings(nonRunningRelated);
                    }
                }
                catch (Exception ex)
                {
                    Log.Warn($"Failed to react to component status update: {ex}");
                }
            }).CrashOnFaulted();
        }

        private async Task SwapToServerAsync(ServerId newServer)
        {
            // Cancelling the previous source makes any earlier swap, or any handler task still
            // holding its token, stop at its next cancellation check instead of writing stale
            // data.
            var cancellationToken = ResetCancellationToken();

            // These values come from synchronous calls and are set before the first await, so the
            // view reflects the new server right away.
            IsSelectedServerConnected = serverInformationService.IsConnected(newServer);
            var serverInformation = serverInformationService.TryGetServerInformation(newServer);
            // Comparing with true maps a missing server information object to false.
            ConnectionConfigurationControlViewModel.SelectedServerConnectedViaSecureRemoteAccessV2 = serverInformation?.IsRemoteAccessV2Server == true;
            ConnectionConfigurationControlViewModel.SelectedServerId = newServer;

            var connectivityStatus = await connectivityStatusService.GetConnectivityStatusAsync(newServer, cancellationToken);
            // After every await, a swap that has been superseded returns without touching the
            // view.
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            // Only an explicit IsForceOffline of false turns the toggle on: a null status and
            // IsForceOffline true both give false.
            ConnectionConfigurationControlViewModel.LicenseManagerToggle = connectivityStatus?.IsForceOffline == false;

            var (siteRegistrationInformationAvailable, siteRegistrationInformation) = await FetchSiteRegistrationInformationAsync(newServer, cancellationToken);
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            // A failed or skipped fetch clears the cache. The status then shows Unregistered, as
            // Offboarded, with an empty organization name.
            cachedSiteRegistrationInformation = siteRegistrationInformationAvailable ? siteRegistrationInformation : null;
            ConnectionConfigurationControlViewModel.UpdateSiteRegistration(cachedSiteRegistrationInformation);

            ConnectionStatusControlViewModel.RegistrationStatus = (cachedSiteRegistrationInformation?.RegistrationStatus ?? RegistrationStatusDto.Unregistered).ToRegistrationStatus();
            ConnectionStatusControlViewModel.OrganizationName = cachedSiteRegistrationInformation?.OrganizationName ?? string.Empty;

            // A failed or cancelled toggle fetch leaves both toggles showing their previous
            // values.
            await UpdateToggleStatusAsync(newServer, cancellationToken);

            // Clear warning on server change to show loading state
            ConnectionConfigurationControlViewModel.AreRequiredComponentsRunning = true;
            ConnectionConfigurationControlViewModel.AreRelatedComponentsRunning = true;

            // Both fetches read the registration cached just above; on failure they return empty
            // lists, which clears the warnings instead of leaving them in the loading state.
            var nonRunningRequired = await FetchNonRunningRequiredComponentsAsync(newServer, cancellationToken);
            var nonRunningRelated = await FetchNonRunningRelatedComponentsAsync(newServer, cancellationToken);
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            UpdateRequiredComponentWarnings(nonRunningRequired);
            UpdateRelatedComponentWarnings(nonRunningRelated);
        }

        /// <summary>
        /// Takes the display names returned by FetchNonRunningComponentsAsync; the warning text is
        /// shown only while AreRequiredComponentsRunning is false.
        /// </summary>
        private void UpdateRequiredComponentWarnings(IReadOnlyList<string> nonRunningRequiredComponents)
        {
            // An empty list clears the warning flag. The message is still formatted, with an empty
            // name list. Example: ["TELVONEX Uplink", "WebRTC"] is inserted as "TELVONEX Uplink, WebRTC".
            ConnectionConfigurationControlViewModel.AreRequiredComponentsRunning = nonRunningRequiredComponents.Count == 0;
            ConnectionConfigurationControlViewModel.RequiredComponentsNotRunningWarning =
                string.Format(CultureInfo.CurrentCulture, Resources.ConnectedService_RequiredComponentsNotRunningWarning, string.Join(", ", nonRunningRequiredComponents));
        }

        private void UpdateRelatedComponentWarnings(IReadOnlyList<string> nonRunningRelatedComponents)
        {
            // Same scheme as the required group, but with a single possible entry: ["TELVONEX App
            // Workspace"] gives a warning naming only that component.
            ConnectionConfigurationControlViewModel.AreRelatedComponentsRunning = nonRunningRelatedComponents.Count == 0;
            ConnectionConfigurationControlViewModel.RelatedComponentsNotRunningWarning =
                string.Format(CultureInfo.CurrentCulture, Resources.ConnectedService_RelatedComponentsNotRunningWarning, string.Join(", ", nonRunningRelatedComponents));
        }

        /// <summary>
        /// Fetches the onboarding toggle status and maps the remote access v2 and Uplink parts onto
        /// the toggle, in-progress and failed flags of the configuration view model.
        /// </summary>
        private async Task UpdateToggleStatusAsync(ServerId serverId, CancellationToken cancellationToken)
        {
            var (toggleStatusAvailable, toggleStatus) = await TryFetchToggleStatusAsync(serverId, cancellationToken);
            if (!toggleStatusAvailable)
            {
                return;
            }

            // The fetch can outlast a selection change, and a status for a server that is no
            // longer selected must not overwrite the view.
            if (serverId != ServerSelectionViewModel.SelectedServerId)
            {
                Log.Debug($"Discarded toggle status for server '{serverId}', selected server changed to '{ServerSelectionViewModel.SelectedServerId}'");
                return;
            }

            var toggleStatusSRAv2 = toggleStatus!.RemoteAccessV2ToggleStatusDto;
            // While a change is in progress the toggle keeps its current value. A failed enable
            // shows off and a failed disable shows on; otherwise only Enabled shows on. Example:
            // DisableFailed gives toggle true and the failed flag true.
            if (toggleStatusSRAv2 != ToggleStatusDto.InProgress)
            {
                ConnectionConfigurationControlViewModel.SecureRemoteAccessV2Toggle =
                    toggleStatusSRAv2 switch
                    {
                        ToggleStatusDto.EnableFailed => false,
                        ToggleStatusDto.DisableFailed => true,
                        _ => toggleStatusSRAv2 == ToggleStatusDto.Enabled
                    };
            }

            // At most one of these two flags is true, since InProgress, EnableFailed and
            // DisableFailed are distinct values.
            ConnectionConfigurationControlViewModel.ToggleSecureRemoteAccessV2InProgress = toggleStatusSRAv2 == ToggleStatusDto.InProgress;
            ConnectionConfigurationControlViewModel.ToggleSecureRemoteAccessV2Failed = toggleStatusSRAv2 is ToggleStatusDto.EnableFailed or ToggleStatusDto.DisableFailed;

            var toggleStatusUplink = toggleStatus.UplinkToggleStatusDto;
            // Mapped by the same rules as the remote access v2 status above.
            if (toggleStatusUplink != ToggleStatusDto.InProgress)
            {
                ConnectionConfigurationControlViewModel.UplinkToggle =
                    toggleStatusUplink switch
                    {
                        ToggleStatusDto.EnableFailed => false,
                        ToggleStatusDto.DisableFailed => true,
                        _ => toggleStatusUplink == ToggleStatusDto.Enabled
                    };
            }

            ConnectionConfigurationControlViewModel.ToggleUplinkInProgress = toggleStatusUplink == ToggleStatusDto.InProgress;
            ConnectionConfigurationControlViewModel.ToggleUplinkFailed = toggleStatusUplink is ToggleStatusDto.EnableFailed or ToggleStatusDto.DisableFailed;

            Log.Debug($"Selected server ('{serverId}') toggle status changed to [SRA v2: '{toggleStatusSRAv2}', Uplink: '{toggleStatusUplink}']");
        }

        /// <summary>
        /// Cancels and disposes the current source under the lock and installs a new one, so each
        /// swap has its own token and all earlier tokens read as cancelled.
        /// </summary>
        private CancellationToken ResetCancellationToken()
        {
            lock (cancellationTokenSourceLock)
            {
                cts?.Cancel();
                cts?.Dispose();
                cts = new CancellationTokenSource();
                return cts.Token;
            }
        }

        /// <summary>
        /// Leaves cts null, so later calls to GetCurrentCancellationToken return
        /// CancellationToken.None.
        /// </summary>
        private void CancelAndDisposeCts()
        {
            lock (cancellationTokenSourceLock)
            {
                cts?.Cancel();
                cts?.Dispose();
                cts = null;
            }
        }

        /// <summary>
        /// Returns CancellationToken.None before the first swap and after unload, so calls made
        /// then cannot be cancelled through this class.
        /// </summary>
        private CancellationToken GetCurrentCancellationToken()
        {
            lock (cancellationTokenSourceLock)
            {
                return cts?.Token ?? CancellationToken.None;
            }
        }

        /// <summary>
        /// Success is false for an empty server ID, a cancelled call or a failed call; on success
        /// the information is passed through unchecked and may still be null.
        /// </summary>
        private async Task<(bool Success, SiteRegistrationInformationDto? Info)> FetchSiteRegistrationInformationAsync(ServerId serverId, CancellationToken cancellationToken)
        {
            if (serverId == ServerId.Empty)
            {
                Log.Debug("Skipped fetching site registration information: Empty server ID");
                return (false, null);
            }

            try
            {
                var info = await siteRegistrationService.GetSiteRegistrationInformationAsync(serverId, cancellationToken);
                return (true, info);
            }
            catch (TaskCanceledException)
            {
                Log.Debug($"Fetching site registration information for server '{serverId}' was cancelled");
                return (false, null);
            }
            catch (Exception ex)
            {
                Log.Warn($"Fetching site registration information for server '{serverId}' failed: {ex}");
                return (false, null);
            }
        }

        private Task<IReadOnlyList<string>> FetchNonRunningRequiredComponentsAsync(ServerId serverId, CancellationToken cancellationToken)
        {
            // Pairs each component ID from the cached registration with its fallback name; with no
            // cached registration all three IDs are null, and the result is an empty list.
            var componentsToCheck = new[]
            {
                (ComponentId: cachedSiteRegistrationInformation?.CloudServiceComponentId, BackupName: CloudServiceBackupName),
                (ComponentId: cachedSiteRegistrationInformation?.UplinkComponentId, BackupName: UplinkBackupName),
                (ComponentId: cachedSiteRegistrationInformation?.WebRtcComponentId, BackupName: WebRTCBackupName)
            };
            return FetchNonRunningComponentsAsync(serverId, componentsToCheck, cancellationToken);
        }

        private Task<IReadOnlyList<string>> FetchNonRunningRelatedComponentsAsync(ServerId serverId, CancellationToken cancellationToken)
        {
            var componentsToCheck = new[]
            {
                (ComponentId: cachedSiteRegistrationInformation?.AppWorkspaceComponentId, BackupName: AppWorkspaceBackupName)
            };
            return FetchNonRunningComponentsAsync(serverId, componentsToCheck, cancellationToken);
        }

        /// <summary>
        /// Returns the display names of the listed components that are not running, followed by the
        /// fallback names of those the server did not report. An empty server ID, no usable IDs, a
        /// cancellation or a failure all give an empty list, which the callers show as no warning.
        /// </summary>
        private async Task<IReadOnlyList<string>> FetchNonRunningComponentsAsync(
            ServerId serverId,
            IReadOnlyList<(string? ComponentId, string BackupName)> componentsToCheck,
            CancellationToken cancellationToken)
        {
            if (serverId == ServerId.Empty)
            {
                Log.Debug("Skipped fetching component statuses: Empty server ID");
                return Array.Empty<string>();
            }

            try
            {
                // Entries whose ID is null or empty are left out of the query, and they are
                // skipped again in the loop below.
                var componentIds = componentsToCheck
                    .Where(component => !string.IsNullOrEmpty(component.ComponentId))
                    .Select(component => new ComponentIdDto((Guid)serverId, component.ComponentId!))
                    .ToList();

                // Skips the call to the component facade when no ID remains to query.
                if (componentIds.Count <= 0)
                {
                    Log.Debug("Skipped fetching component statuses: Empty component ID list");
                    return Array.Empty<string>();
                }

                var componentStatuses = await componentFacade.GetComponentsAsync(componentIds, cancellationToken);

                var nonRunningComponents = new List<string>();
                var missingComponents = new List<string>();

                foreach (var componentToCheck in componentsToCheck)
                {
                    if (string.IsNullOrEmpty(componentToCheck.ComponentId))
                    {
                        continue;
                    }

                    // Matches by ID and uses the first status returned for it; an ID with no
                    // status counts as missing.
                    var componentStatus = componentStatuses.FirstOrDefault(component => component.Id == componentToCheck.ComponentId);
                    if (componentStatus == null)
                    {
                        // A component without a reported status is listed by its fallback name,
                        // since the server gives no name for it.
                        missingComponents.Add(componentToCheck.BackupName);
                        continue;
                    }

                    if (componentStatus.Status != ComponentStatusDto.Running)
                    {
                        // Example: a stopped component reported with an empty name and the Uplink
                        // ID is listed as "TELVONEX Uplink".
                        nonRunningComponents.Add(string.IsNullOrEmpty(componentStatus.Name) ? componentToCheck.BackupName : componentStatus.Name!);
                    }
                }

                if (nonRunningComponents.Count > 0)
                {
                    Log.Debug($"Server '{serverId}' reported non-running status for component(s): [{string.Join(", ", nonRunningComponents)}]");
                }

                if (missingComponents.Count > 0)
                {
                    Log.Debug($"Server '{serverId}' didn't report a status for component(s): [{string.Join(", ", missingComponents)}]");
                }

                // Non-running names come first, then missing ones. Example: Uplink reported as
                // stopped and WebRTC not reported gives ["TELVONEX Uplink", "WebRTC"].
                return nonRunningComponents
                    .Concat(missingComponents)
                    .ToArray();
            }
            catch (TaskCanceledException)
            {
                Log.Debug($"Fetching component statuses for server '{serverId}' was cancelled");
                return Array.Empty<string>();
            }
            catch (Exception ex)
            {
                Log.Warn($"Fetching component statuses for server '{serverId}' failed: {ex}");
                return Array.Empty<string>();
            }
        }

        /// <summary>
        /// Success is false for an empty server ID, a cancelled call or a failed call, and
        /// UpdateToggleStatusAsync then leaves the toggles unchanged.
        /// </summary>
        private async Task<(bool Success, OnboardingToggleStatusDto? ToggleStatus)> TryFetchToggleStatusAsync(ServerId serverId, CancellationToken cancellationToken)
        {
            if (serverId == ServerId.Empty)
            {
                Log.Debug("Skipped fetching onboarding toggle status: Empty server ID");
                return (false, null);
            }

            try
            {
                var status = await cloudOnboardingFacade.ToggleStatusAsync(new ServerIdDto((Guid)serverId), cancellationToken);
                return (true, status);
            }
            catch (TaskCanceledException)
            {
                Log.Debug($"Fetching onboarding toggle status for server '{serverId}' was cancelled");
                return (false, null);
            }
            catch (Exception ex)
            {
                Log.Warn($"Fetching onboarding toggle status for server '{serverId}' failed: {ex}");
                return (false, null);
            }
        }
    }
}
