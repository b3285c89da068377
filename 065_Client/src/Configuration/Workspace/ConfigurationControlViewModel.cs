/*
 * Builds the configuration workspace's page list from the injected items, keeping only those the
 * current total permissions grant, and tracks which page is selected. UpdateItems runs at
 * construction and on load, and while loaded a permissions-change event runs it again on the UI
 * thread. It rebuilds the list only when the permissions are flushed, not empty, and different
 * from the last ones applied. SelectedItem and CurrentConfigurationItem are kept apart so that a
 * null selection leaves the last real page in place. The Filter setter restores that page once the
 * filter is blank again.
 */
using Client.Configuration.Tab;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Threading;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Telvonex.UI.UIDispatcher;
using Client.Application.ApplicationWindow;
using Client.Application.Workspace;
using Client.Common.Flyout;
using CA.Core.Telemetering;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.Workspace
{
    public class ConfigurationControlViewModel : ViewModelBase, IConfigurationControlViewModel
    {
        private readonly IDispatcherService dispatcherService;
        private readonly IWorkspacePermissionsCache workspacePermissionsCache;
        /// <summary>
        /// The item set is created on the first rebuild that passes its checks, and every later
        /// rebuild filters that same set again.
        /// </summary>
        private readonly Lazy<IEnumerable<IConfigurationItem>> lazyItems;

        /// <summary>
        /// Holds the last permissions applied by UpdateItems; no rebuild happens while the cache
        /// returns a value equal to this under ==.
        /// </summary>
        private TotalUserPermissionsDto oldPermissions;

        public ConfigurationControlViewModel(IDispatcherService dispatcherService, Lazy<IEnumerable<IConfigurationItem>> lazyItems, IWorkspacePermissionsCache workspacePermissionsCache)
        {
            this.dispatcherService = dispatcherService;
            this.lazyItems = lazyItems;
            this.workspacePermissionsCache = workspacePermissionsCache;

            // This is set before the collection exists; the setter's restore step finds
            // SelectedItem and CurrentConfigurationItem both null and returns at the equality
            // check.
            Filter = string.Empty;
            ConfigurationItems = new ConcurrentObservableCollection<IConfigurationItem>();

            // Fills the list now if permissions are already flushed; otherwise the list stays
            // empty until OnLoaded or a permissions change.
            UpdateItems();
        }

        public string Filter
        {
            get => Get<string>();
            set
            {
                Set(value);

                // A blank or whitespace filter means the full list is shown again, so the last
                // real page is selected again.
                if (string.IsNullOrWhiteSpace(value))
                {
                    SelectedItem = CurrentConfigurationItem;
                }
            }
        }

        public IConcurrentObservableCollection<IConfigurationItem> ConfigurationItems
        {
            get => Get<IConcurrentObservableCollection<IConfigurationItem>>();
            private set => Set(value);
        }

        public IConfigurationItem SelectedItem
        {
            get => Get<IConfigurationItem>();
            set
            {
                // The early return stops a repeated selection from logging and sending telemetry
                // again through CurrentConfigurationItem.
                if (value == SelectedItem)
                {
                    return;
                }

                // CurrentConfigurationItem is updated before SelectedItem raises its own change; a
                // null value leaves it on the previous page.
                CurrentConfigurationItem = value;
                Set(value);
            }
        }

        public IConfigurationItem CurrentConfigurationItem
        {
            get => Get<IConfigurationItem>();
            set
            {
                // Null is ignored, so this always holds the last non-null page that was selected.
                if (value == null)
                {
                    return;
                }

                Log.Info("ControlEvent - Changing configuration page to {0}", value);
                Set(value);
                // The page view is recorded under the item's runtime type name, not its display
                // text.
                Telemetry.PageView(PageCategory.ConfigurationSubPage, value.GetType().FullName);
            }
        }

        public string AutomationId => "configuration_button";
        public WorkspaceIdentifier Identifier => WorkspaceIdentifier.Configuration;
        public string Name => Properties.Resources.Workspace_Configuration;

        public bool IsAggregated => true;

        public IEnumerable<IToolBarViewModelBase> ToolBars => Enumerable.Empty<IToolBarViewModelBase>();
        public IEnumerable<IFlyoutItemViewModel> Flyouts => Enumerable.Empty<IFlyoutItemViewModel>();

        public override void OnLoaded()
        {
            base.OnLoaded();
            // The handler is subscribed only while the view is loaded; changes that arrive while
            // it is unloaded are picked up by the UpdateItems call on the next load.
            workspacePermissionsCache.TotalPermissionsChanged += OnTotalPermissionsChanged;
            UpdateItems();
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            workspacePermissionsCache.TotalPermissionsChanged -= OnTotalPermissionsChanged;
        }

        private void UpdateItems()
        {
            var permissions = workspacePermissionsCache.TotalPermissions;

            // Returns without touching the list when the cache holds no permissions, has not been
            // flushed yet, or returns permissions equal by == to the last ones applied.
            if (permissions.HasNoPermissions || !workspacePermissionsCache.IsPermissionsFlushed || permissions == oldPermissions)
            {
                return;
            }

            oldPermissions = permissions;

            // This query is deferred and is evaluated inside AddRange after Clear; it reads the
            // injected items rather than ConfigurationItems, so clearing first does not empty it.
            var newItems = lazyItems.Value.Where(i => i.HasAccess(permissions));
            // The selection is captured before Clear so that FindSelectedItem can look for the
            // same instance in the rebuilt list.
            var selectedItem = SelectedItem;

            ConfigurationItems.Clear();
            ConfigurationItems.AddRange(newItems);

            // If the rebuilt list is empty, this is null and CurrentConfigurationItem keeps its
            // old page.
            SelectedItem = FindSelectedItem(selectedItem);
        }

        private IConfigurationItem FindSelectedItem(IConfigurationItem oldItem)
        {
            IConfigurationItem selectedItem = null;

            // Try to keep the old selected item if possible, if the camera list is changed or similar
            if (oldItem != null)
            {
                // == on an interface compares references, so this finds the very same instance;
                // that instance survives rebuilds because items come from the one lazily created
                // set.
                selectedItem = ConfigurationItems.FirstOrDefault(c => c == oldItem);
            }

            if (selectedItem == null)
            {
                // Fall back on the first camera configuration item
                selectedItem = ConfigurationItems.FirstOrDefault(c => c.Order == ConfigureItemSortOrder.CameraConfiguration);
            }

            if (selectedItem == null)
            {
                // If that didn't work, in last instance fall back on first item
                selectedItem = ConfigurationItems.OrderBy(c => c.Order).FirstOrDefault();
            }

            return selectedItem;
        }

        private void OnTotalPermissionsChanged(object sender, EventArgs args)
        {
            // The handler returns at once, and ContextIdle queues the rebuild on the UI thread
            // behind higher-priority dispatcher work.
            dispatcherService.BeginDispatchOnUIThread(UpdateItems, DispatcherPriority.ContextIdle);
        }
    }
}
