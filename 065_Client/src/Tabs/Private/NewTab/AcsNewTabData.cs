/*
 * Holds the new-tab menu entries for one tab group. It has seven fixed entries, each of which
 * opens a kind of tab for that group through IOpenTabService. It also has component web page
 * entries that RefreshWebPages keeps in step with a page list. Items and IsOpen are stored through
 * the Notifier base's Get and Set. Each entry's delegates capture the constructor arguments, so
 * they act on the group given here.
 */
using System.Collections.ObjectModel;
using Telvonex.UI.Mvvm;
using Client.Common.Cache.ComponentWebPages.Data;
using Client.Common.Cache.ExternalData;
using Client.Common.UI;
using Client.Common.Web;
using Client.Properties;
using Client.Tabs.Settings;
using Client.Themes.Svg;
using WindowsClientApi.Common;

namespace Client.Tabs.Private.NewTab
{
    internal class AcsNewTabData : Notifier, Client.Tabs.INewTabData
    {
        /// <summary>
        /// Every entry this instance creates opens its tab in this group.
        /// </summary>
        private readonly Guid tabGroupId;
        private readonly IOpenTabService openTabService;

        public AcsNewTabData(Guid tabGroupId, IOpenTabService openTabService, IExternalDataSourcesCacheService externalDataSourcesCacheService)
        {
            this.tabGroupId = tabGroupId;
            this.openTabService = openTabService;

            var items = new ObservableCollection<MenuItemViewModel>();

            // Each fixed entry pairs an action that opens one kind of tab with a predicate that
            // asks the tab service about access to that kind.
            items.Add(new MenuItemViewModel(Resources.NewTabItem_LiveView, Common.Telemetering.UserInteractionTelemetryResources.LiveView, _ => openTabService.OpenViews(tabGroupId, false), _ => openTabService.HasPermissionsToAccess(TabIdentifier.LiveView), iconTemplateKey: IconKeys.LiveIconTemplate, automationId: "new_tab_live_view"));
            items.Add(new MenuItemViewModel(Resources.NewTabItem_Recordings, Common.Telemetering.UserInteractionTelemetryResources.Recordings, _ => openTabService.OpenViews(tabGroupId, true), _ => openTabService.HasPermissionsToAccess(TabIdentifier.Recordings), iconTemplateKey: IconKeys.RecordingsIconTemplate, automationId: "new_tab_recordings"));
            items.Add(new MenuItemViewModel(Resources.SmartSearch, Common.Telemetering.UserInteractionTelemetryResources.SmartSearch, _ => openTabService.OpenSmartSearch(tabGroupId), _ => openTabService.HasPermissionsToAccess(TabIdentifier.SmartSearch), iconTemplateKey: IconKeys.SmartSearchIconTemplate, automationId: "new_tab_smart_search"));
            // The external data search predicate also requires the cache service to report that
            // external data sources exist.
            items.Add(new MenuItemViewModel(Resources.NewTabItem_ExternalDataSearch, Common.Telemetering.UserInteractionTelemetryResources.DataSearch, _ => openTabService.OpenExternalData(tabGroupId), _ => openTabService.HasPermissionsToAccess(TabIdentifier.ExternalData) && externalDataSourcesCacheService.HasExternalDataSources(), iconTemplateKey: IconKeys.ExternalDataIconTemplate, automationId: "new_tab_external_data_search"));
            items.Add(new MenuItemViewModel(Resources.NewTabItem_Configuration, Common.Telemetering.UserInteractionTelemetryResources.Configuration, _ => openTabService.OpenConfiguration(tabGroupId, null, null), _ => openTabService.HasPermissionsToAccess(TabIdentifier.Configuration), iconTemplateKey: IconKeys.SettingsIconTemplate, automationId: "new_tab_configuration"));
            items.Add(new MenuItemViewModel(Resources.NewTabItem_Hotkeys, Common.Telemetering.UserInteractionTelemetryResources.Hotkeys, _ => openTabService.OpenHotkeys(tabGroupId), _ => openTabService.HasPermissionsToAccess(TabIdentifier.Hotkeys), iconTemplateKey: IconKeys.HotkeyIconTemplate, automationId: "new_tab_hotkeys"));
            items.Add(new MenuItemViewModel(Resources.NewTabItem_Logs, Common.Telemetering.UserInteractionTelemetryResources.Logs, _ => openTabService.OpenLogs(tabGroupId), _ => openTabService.HasPermissionsToAccess(TabIdentifier.Logs), iconTemplateKey: IconKeys.LogIconTemplate, automationId: "new_tab_logs"));

            Items = items;
        }

        public ObservableCollection<MenuItemViewModel> Items
        {
            get => Get<ObservableCollection<MenuItemViewModel>>();
            set => Set(value);
        }

        public bool IsOpen
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Updates Items in place. Matching entries are updated, new pages are appended, and
        /// entries whose pages are gone are removed. For example, with existing entries for keys A
        /// and B and pages for B and C, B is updated, C is added and A is removed.
        /// </summary>
        public void RefreshWebPages(IReadOnlyList<ComponentWebPageModel> pages)
        {
            // Only entries with a non-empty WebPageKey count as web page entries, so other entries
            // are never touched here. The copy tracks the entries that have not been matched yet.
            var currentPagesItems = Items.Where(p => p.WebPageKey != Guid.Empty).ToList();

            foreach (var page in pages)
            {
                // SingleOrDefault throws if two existing entries share the same key.
                var currentPage = currentPagesItems.SingleOrDefault(m => m.WebPageKey == page.WebPageKey);

                if (currentPage != default)
                {
                    currentPage.Header = page.Title;
                    currentPage.ToolTip = page.ToolTip;
                    currentPage.ProductionStatus = page.ProductionStatus;
                    currentPage.IconTemplateKey = WebPageHelper.GetIconTemplateKey(page.ServerId, page.Id);

                    // Removing the entry from the working list keeps it out of the final removal
                    // pass.
                    currentPagesItems.Remove(currentPage);
                }
                else
                {
                    // New entries go to the end of Items, and their predicate always returns true.
                    // Each entry's action captures its own page.
                    Items.Add(new MenuItemViewModel(page.Title, Common.Telemetering.UserInteractionTelemetryResources.ComponentWebPageTab, _ => openTabService.OpenComponentWebPage(page, tabGroupId), _ => true, page.ToolTip, WebPageHelper.GetIconTemplateKey(page.ServerId, page.Id), page.AutomationId, page.ProductionStatus, page.WebPageKey));
                }
            }

            // The entries still left here had no matching page in the new list.
            foreach (var currentPage in currentPagesItems)
            {
                Items.Remove(currentPage);
            }
        }
    }
}
