/*
 * Opens a given configuration page on request, either as a page of the configuration tab or, when
 * the NewClientStructure feature is off, as a page of the configuration workspace. When
 * permissions are not flushed yet, the request is parked and a one-shot TotalPermissionsChanged
 * handler replays it. Every step runs through the UI dispatcher at ContextIdle priority, and the
 * tab is opened before its items are searched. For the tab path, a requested server is set on the
 * page's server selection control, which is found by reflection.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.UIDispatcher;
using Client.Common.Cache.Permission;
using Client.Common.UI.Controls.ServerSelection;
using Client.Tabs;
using System.Windows.Threading;
using CA.Core.FeatureToggling;
using Client.Application.Workspace;
using Client.Configuration.Workspace;

namespace Client.Configuration.Tab.Private
{
    [SingleInstance]
    internal class ConfigurationPageService : IConfigurationPageService
    {
        private readonly IDispatcherService dispatcherService;
        private readonly ITabService tabService;
        private readonly IOpenTabService openTabService;
        private readonly IUserPermissionsCacheService permissionsCacheService;
        private readonly IDevelopmentFeatures developmentFeatures;
        private readonly ISelectedWorkspaceService selectedWorkspaceService;
        private readonly IWorkspaceService workspaceService;
        /// <summary>
        /// Set only by a deferred GoToConfigurationPage and cleared once replayed; null at replay
        /// time means the device discovery page. The server argument is not saved, so a replayed
        /// request selects no server.
        /// </summary>
        private ConfigureItemId? savedNavigation;

        public ConfigurationPageService(
            IDispatcherService dispatcherService,
            ITabService tabService,
            IOpenTabService openTabService,
            IUserPermissionsCacheService permissionsCacheService,
            IDevelopmentFeatures developmentFeatures,
            ISelectedWorkspaceService selectedWorkspaceService,
            IWorkspaceService workspaceService)
        {
            this.dispatcherService = dispatcherService;
            this.tabService = tabService;
            this.openTabService = openTabService;
            this.permissionsCacheService = permissionsCacheService;
            this.developmentFeatures = developmentFeatures;
            this.selectedWorkspaceService = selectedWorkspaceService;
            this.workspaceService = workspaceService;
        }

        public void GoToConfigurationPage(ConfigureItemId navigationId, ServerId? serverToSelect = null)
        {
            if (!permissionsCacheService.IsPermissionsFlushed)
            {
                savedNavigation = navigationId;
                // Removing before adding keeps a single subscription when several requests arrive
                // before permissions are flushed.
                permissionsCacheService.TotalPermissionsChanged -= OnTotalPermissionsChanged;
                permissionsCacheService.TotalPermissionsChanged += OnTotalPermissionsChanged;

                return;
            }

            GoToConfigurationPageInternal(navigationId, serverToSelect);
        }

        public void ShowAddDevicesPage()
        {
            if (!permissionsCacheService.IsPermissionsFlushed)
            {
                // savedNavigation is left as it is here, so an earlier deferred
                // GoToConfigurationPage still wins over this request.
                permissionsCacheService.TotalPermissionsChanged -= OnTotalPermissionsChanged;
                permissionsCacheService.TotalPermissionsChanged += OnTotalPermissionsChanged;

                return;
            }

            GoToConfigurationPageInternal(ConfigureItemId.DeviceDiscovery);
        }

        private void OnTotalPermissionsChanged(object sender, EventArgs e)
        {
            // One-shot: the handler unsubscribes itself on the first permission change.
            permissionsCacheService.TotalPermissionsChanged -= OnTotalPermissionsChanged;

            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                if (savedNavigation != null)
                {
                    GoToConfigurationPageInternal((ConfigureItemId)savedNavigation);
                    savedNavigation = null;
                }
                else
                {
                    GoToConfigurationPageInternal(ConfigureItemId.DeviceDiscovery);
                }
            }, DispatcherPriority.ContextIdle); // Note: Timers can be updated on this priority, so it must be lower
        }

        /// <summary>
        /// Queued again even when called from the UI thread, so it runs after other pending work,
        /// including the tab's own ContextIdle item rebuild.
        /// </summary>
        private void GoToConfigurationPageInternal(ConfigureItemId navigationId, ServerId? serverToSelectOrNull = null)
        {
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                // The workspace start (NewClientStructure off) shows no tabs.
                if (!developmentFeatures.NewClientStructure)
                {
                    GoToConfigurationWorkspacePage(navigationId);
                    return;
                }

                openTabService.OpenConfiguration();
                // OpenConfiguration is called first, so the tab is normally present when it is
                // searched for here.
                var configurationTab = tabService.Tabs.FirstOrDefault(t => t is ConfigurationTabViewModel) as ConfigurationTabViewModel;
                var configurationItem = configurationTab?.ConfigurationItems?.FirstOrDefault(i => i.NavigationId == navigationId);

                // A missing page or a page without access leaves the tab open on whatever it
                // shows.
                if (configurationItem == null || !configurationItem.HasAccess(permissionsCacheService.TotalPermissions))
                {
                    return;
                }

                configurationTab.SelectedItem = configurationItem;

                if (serverToSelectOrNull != null)
                {
                    TrySetSelectedServer(configurationItem, (ServerId)serverToSelectOrNull);
                }
            }, DispatcherPriority.ContextIdle); // Note: Timers can be updated on this priority, so it must be lower
        }

        /// <summary>
        /// Selects the configuration workspace, then (once it has loaded and filled its items) its page. The workspace's
        /// pages carry a ConfigureItemSortOrder named like their ConfigureItemId.
        /// </summary>
        private void GoToConfigurationWorkspacePage(ConfigureItemId navigationId)
        {
            selectedWorkspaceService.SelectWorkspaceByIdentifier(WorkspaceIdentifier.Configuration);
            var configuration = workspaceService.Workspaces.FirstOrDefault(w => w is IConfigurationControlViewModel) as IConfigurationControlViewModel;

            // Queued so the workspace chosen above can load and fill its items before the search.
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                // Matches on text: an Order value prints the same name as the ConfigureItemId it
                // stands for.
                var item = configuration?.ConfigurationItems?.FirstOrDefault(i => i.Order.ToString() == navigationId.ToString());

                if (!(item?.HasAccess(permissionsCacheService.TotalPermissions) ?? false))
                {
                    return;
                }

                configuration.SelectedItem = item;
            }, DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Only the first public property whose declared type is exactly
        /// IConfigServerSelectionControlViewModel is used; a property typed as a derived type is
        /// not matched.
        /// </summary>
        private static void TrySetSelectedServer(IConfigurationItem configurationItem, ServerId serverId)
        {
            Log.Debug("Trying to set selected server after opening configuration page");

            var serverSelectionViewModelProperty = configurationItem?.GetType().GetProperties().FirstOrDefault(p => p.PropertyType == typeof(IConfigServerSelectionControlViewModel));
            if (serverSelectionViewModelProperty == null)
            {
                Log.Debug("Opened configuration page had no server selection control");
                return;
            }

            if (serverSelectionViewModelProperty.GetValue(configurationItem) is IConfigServerSelectionControlViewModel serverSelectionControlViewModel)
            {
                // The control's list is refreshed first, so the requested server can be found
                // among the current servers.
                serverSelectionControlViewModel.RefreshControlVisibilityAndUpdateServerSelection();
                // No need to update the server selection if the control already has the requested server selected (which can be the case if there is only one compatible server)
                if (serverSelectionControlViewModel.SelectedServerId == serverId)
                {
                    Log.Debug("Opened configuration page had the requested server selected already");
                    return;
                }
                serverSelectionControlViewModel.TrySetSelectedServer(serverId);
            }
        }
    }
}
