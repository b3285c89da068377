/*
 * Navigates to a given configuration page, first opening the configuration tab or workspace, then
 * selecting the page on the UI thread. If permissions are not yet flushed, the request is parked.
 * A one-shot permissions-change handler later replays it with the saved order or, if there is
 * none, the device discovery page. The NewClientStructure development feature decides which
 * container is opened. Nothing is selected when the page is missing or the current permissions
 * deny it.
 */
using System;
using System.Linq;
using System.Windows.Threading;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.UIDispatcher;
using CA.Core.FeatureToggling;
using Client.Application.Workspace;
using Client.Configuration.Tab;
using Client.Tabs;

namespace Client.Configuration.Workspace.Private
{
    [SingleInstanceAttribute]
    internal class ConfigurationPageService : IConfigurationPageService
    {
        private readonly IDispatcherService dispatcherService;
        private readonly ITabService tabService;
        private readonly IOpenTabService openTabService;
        private readonly ISelectedWorkspaceService selectedWorkspaceService;
        private readonly IWorkspacePermissionsCache workspacePermissionsCache;
        private readonly IDevelopmentFeatures developmentFeatures;
        private readonly IWorkspaceService workspaceService;

        /// <summary>
        /// Holds only the latest order waiting on permissions; a second call before the flush
        /// overwrites it.
        /// </summary>
        private ConfigureItemSortOrder? savedOrder;

        public ConfigurationPageService(IDispatcherService dispatcherService, ITabService tabService, IOpenTabService openTabService, ISelectedWorkspaceService selectedWorkspaceService, IWorkspacePermissionsCache workspacePermissionsCache, IDevelopmentFeatures developmentFeatures, IWorkspaceService workspaceService)
        {
            this.dispatcherService = dispatcherService;
            this.tabService = tabService;
            this.openTabService = openTabService;
            this.selectedWorkspaceService = selectedWorkspaceService;
            this.workspacePermissionsCache = workspacePermissionsCache;
            this.developmentFeatures = developmentFeatures;
            this.workspaceService = workspaceService;
        }

        public void GoToConfigurationPage(ConfigureItemSortOrder order)
        {
            if (!workspacePermissionsCache.IsPermissionsFlushed)
            {
                savedOrder = order;
                // Removing the handler before adding it keeps at most one subscription, however
                // often this runs before the flush.
                workspacePermissionsCache.TotalPermissionsChanged -= OnTotalPermissionsChanged;
                workspacePermissionsCache.TotalPermissionsChanged += OnTotalPermissionsChanged;
                return;
            }

            GoToConfigurationPageInternal(order);
        }

        public void ShowAddDevicesPage()
        {
            if (!workspacePermissionsCache.IsPermissionsFlushed)
            {
                // savedOrder is left as it is, so an order parked earlier by GoToConfigurationPage
                // still wins over device discovery when permissions arrive.
                workspacePermissionsCache.TotalPermissionsChanged -= OnTotalPermissionsChanged;
                workspacePermissionsCache.TotalPermissionsChanged += OnTotalPermissionsChanged;
                return;
            }

            GoToConfigurationPageInternal(ConfigureItemSortOrder.DeviceDiscovery);
        }

        private void GoToConfigurationPageInternal(ConfigureItemSortOrder order)
        {
            IConfigurationControlViewModel configuration;
            if (developmentFeatures.NewClientStructure)
            {
                // Guid.Empty is passed as the id; the tab is then found by type, as the first
                // ConfigurationTabViewModel among the open tabs.
                openTabService.OpenConfiguration(Guid.Empty);
                var configurationTab = tabService.Tabs.FirstOrDefault(t => t is ConfigurationTabViewModel) as ConfigurationTabViewModel;
                configuration = configurationTab?.ConfigurationControlViewModel;
            }
            else
            {
                selectedWorkspaceService.SelectWorkspaceByIdentifier(WorkspaceIdentifier.Configuration);

                // The workspace is found by type; a null result turns the later selection into a
                // no-op.
                configuration = workspaceService.Workspaces.FirstOrDefault(w => w is IConfigurationControlViewModel) as
                    IConfigurationControlViewModel;
            }

            // Queued at ContextIdle, so it runs after higher-priority work already queued; the
            // item is looked up when the callback runs, not when it is queued.
            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                var item = configuration?.ConfigurationItems?.FirstOrDefault(i => i.Order == order);

                // A null configuration, no item with this order, or a false HasAccess all return
                // here without changing the selection.
                if (!(item?.HasAccess(workspacePermissionsCache.TotalPermissions) ?? false))
                {
                    return;
                }

                // This goes through the SelectedItem setter, which also moves
                // CurrentConfigurationItem.
                configuration.SelectedItem = item;
            }, DispatcherPriority.ContextIdle);
        }

        private void OnTotalPermissionsChanged(object sender, EventArgs e)
        {
            // Unsubscribing first means one permissions change replays a parked request only once.
            workspacePermissionsCache.TotalPermissionsChanged -= OnTotalPermissionsChanged;

            dispatcherService.BeginDispatchOnUIThread(() =>
            {
                if (savedOrder.HasValue)
                {
                    // Because this call runs inside a dispatched callback, the final selection
                    // waits for a second ContextIdle pass; the flushed state is not checked again
                    // here.
                    GoToConfigurationPageInternal(savedOrder.Value);
                    // Cleared after use, so a later deferral from ShowAddDevicesPage falls back to
                    // device discovery.
                    savedOrder = null;
                    return;
                }

                GoToConfigurationPageInternal(ConfigureItemSortOrder.DeviceDiscovery);

            }, DispatcherPriority.ContextIdle);
        }
    }
}
